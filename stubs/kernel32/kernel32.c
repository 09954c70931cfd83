/*
 * Stands in for the process and system counters of Windows' kernel32.dll (GetProcessIoCounters, GetProcessTimes,
 * GetSystemTimes, QueryProcessCycleTime) on Linux, for WinApi.CountersNativeMethods. The figures are those of the
 * calling process (/proc/self, getrusage) and of the machine (/proc/stat); the process handle is not looked at,
 * since the callers always ask about their own process. Times are FILETIMEs: 100 ns units, dates since 1601.
 * Also LoadLibrary, for the installers' Native.Kernel32: loads a shared library with dlopen; and ntdll's
 * NtQueryInformationProcess, for the HMI integration's ParentProcessUtilities: the parent of the calling process.
 */
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <sys/resource.h>

typedef int BOOL;

typedef struct {
    uint64_t ReadOperationCount;
    uint64_t WriteOperationCount;
    uint64_t OtherOperationCount;
    uint64_t ReadTransferCount;
    uint64_t WriteTransferCount;
    uint64_t OtherTransferCount;
} IO_COUNTERS;

/* FILETIME is two 32-bit halves, low first, which on little-endian is one 64-bit value. */
typedef uint64_t FILETIME;

#define TICKS_PER_SECOND 10000000ULL
/* Seconds from 1601-01-01 to 1970-01-01. */
#define EPOCH_DIFFERENCE 11644473600ULL

static uint64_t clock_ticks_to_filetime(uint64_t clockTicks)
{
    return clockTicks * TICKS_PER_SECOND / (uint64_t)sysconf(_SC_CLK_TCK);
}

static uint64_t timeval_to_filetime(struct timeval tv)
{
    return (uint64_t)tv.tv_sec * TICKS_PER_SECOND + (uint64_t)tv.tv_usec * 10;
}

/* Reads and writes of the process: system calls and bytes, as /proc/self/io counts them. */
BOOL GetProcessIoCounters(void *hProcess, IO_COUNTERS *counters)
{
    FILE *f = fopen("/proc/self/io", "r");
    char name[64];
    unsigned long long value;
    if (f == NULL) {
        return 0;
    }
    memset(counters, 0, sizeof(*counters));
    while (fscanf(f, "%63[^:]: %llu\n", name, &value) == 2) {
        if (strcmp(name, "syscr") == 0) counters->ReadOperationCount = value;
        else if (strcmp(name, "syscw") == 0) counters->WriteOperationCount = value;
        else if (strcmp(name, "rchar") == 0) counters->ReadTransferCount = value;
        else if (strcmp(name, "wchar") == 0) counters->WriteTransferCount = value;
    }
    fclose(f);
    return 1;
}

/* Start of the process (boot time plus its start in clock ticks after boot), and its kernel and user time. */
BOOL GetProcessTimes(void *hProcess, FILETIME *creation, FILETIME *exitTime, FILETIME *kernel, FILETIME *user)
{
    struct rusage usage;
    unsigned long long bootTime = 0, startTicks = 0;
    char line[256];
    FILE *f;
    if (getrusage(RUSAGE_SELF, &usage) != 0) {
        return 0;
    }
    f = fopen("/proc/stat", "r");
    if (f == NULL) {
        return 0;
    }
    while (fgets(line, sizeof(line), f) != NULL) {
        if (sscanf(line, "btime %llu", &bootTime) == 1) break;
    }
    fclose(f);
    f = fopen("/proc/self/stat", "r");
    if (f == NULL) {
        return 0;
    }
    /* Field 22 is the start time; the command name in field 2 may hold spaces, so fields count from its ')'. */
    if (fgets(line, sizeof(line), f) != NULL && strrchr(line, ')') != NULL) {
        sscanf(strrchr(line, ')') + 2, "%*c %*d %*d %*d %*d %*d %*u %*u %*u %*u %*u %*u %*u %*d %*d %*d %*d %*d %*d %llu", &startTicks);
    }
    fclose(f);
    *creation = (bootTime + EPOCH_DIFFERENCE) * TICKS_PER_SECOND + clock_ticks_to_filetime(startTicks);
    *exitTime = 0;
    *kernel = timeval_to_filetime(usage.ru_stime);
    *user = timeval_to_filetime(usage.ru_utime);
    return 1;
}

/* Time of all processors since boot: idle, kernel (which on Windows includes idle) and user. */
BOOL GetSystemTimes(FILETIME *idle, FILETIME *kernel, FILETIME *user)
{
    unsigned long long u, nice, sys, idl, iowait, irq, softirq;
    FILE *f = fopen("/proc/stat", "r");
    int read;
    if (f == NULL) {
        return 0;
    }
    read = fscanf(f, "cpu %llu %llu %llu %llu %llu %llu %llu", &u, &nice, &sys, &idl, &iowait, &irq, &softirq);
    fclose(f);
    if (read != 7) {
        return 0;
    }
    *idle = clock_ticks_to_filetime(idl + iowait);
    *kernel = clock_ticks_to_filetime(sys + irq + softirq + idl + iowait);
    *user = clock_ticks_to_filetime(u + nice);
    return 1;
}

/* Processor cycles of the process: its CPU time at the clock rate /proc/cpuinfo gives. */
BOOL QueryProcessCycleTime(void *hProcess, uint64_t *cycleTime)
{
    struct timespec cpu;
    double megahertz = 0;
    char line[256];
    FILE *f = fopen("/proc/cpuinfo", "r");
    if (f == NULL) {
        return 0;
    }
    while (fgets(line, sizeof(line), f) != NULL) {
        if (sscanf(line, "cpu MHz : %lf", &megahertz) == 1) break;
    }
    fclose(f);
    if (megahertz <= 0 || clock_gettime(CLOCK_PROCESS_CPUTIME_ID, &cpu) != 0) {
        return 0;
    }
    *cycleTime = (uint64_t)(((double)cpu.tv_sec * 1e9 + (double)cpu.tv_nsec) * megahertz / 1000.0);
    return 1;
}

/*
 * Loads the named library (found like dlopen does, then in the working directory) and returns its handle, or NULL
 * with the last error ERROR_MOD_NOT_FOUND (126).
 */
void *LoadLibrary(const char *fileName)
{
    void *module = dlopen(fileName, RTLD_NOW);
    if (module == NULL && strchr(fileName, '/') == NULL) {
        char path[4096];
        snprintf(path, sizeof path, "./%s", fileName);
        module = dlopen(path, RTLD_NOW);
    }
    if (module == NULL) {
        errno = 126;
    }
    return module;
}

typedef struct {
    void *Reserved1;
    void *PebBaseAddress;
    void *Reserved2[2];
    uintptr_t UniqueProcessId;
    uintptr_t InheritedFromUniqueProcessId;
} PROCESS_BASIC_INFORMATION;

#define STATUS_INVALID_INFO_CLASS 0xC0000003

/* ProcessBasicInformation (class 0) only; like the other entry points, about the calling process. */
int NtQueryInformationProcess(void *hProcess, int infoClass, PROCESS_BASIC_INFORMATION *info, unsigned int length, unsigned int *returnLength)
{
    if (infoClass != 0 || length < sizeof(PROCESS_BASIC_INFORMATION)) {
        return (int)STATUS_INVALID_INFO_CLASS;
    }
    memset(info, 0, sizeof(PROCESS_BASIC_INFORMATION));
    info->UniqueProcessId = (uintptr_t)getpid();
    info->InheritedFromUniqueProcessId = (uintptr_t)getppid();
    if (returnLength) {
        *returnLength = sizeof(PROCESS_BASIC_INFORMATION);
    }
    return 0;
}
