/*
 * Stands in for Windows' wintrust.dll (WinVerifyTrust with WINTRUST_ACTION_GENERIC_VERIFY_V2 on a file) on Linux,
 * for the updater's WinTrust class (strings are UTF-8, as Mono passes CharSet.Auto strings here).
 *
 * The signature rule: a signed file ends with the line "#signature sha256=<hex>\n", where <hex> is the SHA-256
 * of every byte before that line, in lower-case hex; sign.sh appends it. WinVerifyTrust gives 0 for a file whose
 * line matches, TRUST_E_NOSIGNATURE when the file does not end with such a line, TRUST_E_BAD_DIGEST when the bytes
 * changed after signing, CRYPT_E_FILE_ERROR when the file cannot be read.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define TRUST_E_NOSIGNATURE 0x800B0100u
#define TRUST_E_BAD_DIGEST 0x80096010u
#define TRUST_E_ACTION_UNKNOWN 0x800B0002u
#define TRUST_E_SUBJECT_FORM_UNKNOWN 0x800B0003u
#define CRYPT_E_FILE_ERROR 0x80092003u
#define WTD_CHOICE_FILE 1

typedef struct {
    uint32_t Data1;
    uint16_t Data2;
    uint16_t Data3;
    uint8_t Data4[8];
} GUID;

typedef struct {
    uint32_t cbStruct;
    const char *pcwszFilePath;
    void *hFile;
    GUID *pgKnownSubject;
} WINTRUST_FILE_INFO;

typedef struct {
    uint32_t cbStruct;
    void *pPolicyCallbackData;
    void *pSIPClientData;
    uint32_t dwUIChoice;
    uint32_t fdwRevocationChecks;
    uint32_t dwUnionChoice;
    WINTRUST_FILE_INFO *pFile;
    uint32_t dwStateAction;
    void *hWVTStateData;
    char *pwszURLReference;
    uint32_t dwProvFlags;
    uint32_t dwUIContext;
} WINTRUST_DATA;

static const GUID genericVerifyV2 = { 0x00AAC56B, 0xCD44, 0x11D0, { 0x8C, 0xC2, 0x00, 0xC0, 0x4F, 0xC2, 0x95, 0xEE } };
static const char prefix[] = "\n#signature sha256=";

/* SHA-256 (FIPS 180-4). */
typedef struct {
    uint32_t h[8];
    uint8_t block[64];
    uint64_t length;
} Sha256;

static const uint32_t k[64] = {
    0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1, 0x923f82a4, 0xab1c5ed5, 0xd807aa98,
    0x12835b01, 0x243185be, 0x550c7dc3, 0x72be5d74, 0x80deb1fe, 0x9bdc06a7, 0xc19bf174, 0xe49b69c1, 0xefbe4786,
    0x0fc19dc6, 0x240ca1cc, 0x2de92c6f, 0x4a7484aa, 0x5cb0a9dc, 0x76f988da, 0x983e5152, 0xa831c66d, 0xb00327c8,
    0xbf597fc7, 0xc6e00bf3, 0xd5a79147, 0x06ca6351, 0x14292967, 0x27b70a85, 0x2e1b2138, 0x4d2c6dfc, 0x53380d13,
    0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85, 0xa2bfe8a1, 0xa81a664b, 0xc24b8b70, 0xc76c51a3, 0xd192e819,
    0xd6990624, 0xf40e3585, 0x106aa070, 0x19a4c116, 0x1e376c08, 0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a,
    0x5b9cca4f, 0x682e6ff3, 0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208, 0x90befffa, 0xa4506ceb, 0xbef9a3f7,
    0xc67178f2
};

#define ROTR(x, n) (((x) >> (n)) | ((x) << (32 - (n))))

static void sha256_block(Sha256 *s)
{
    uint32_t w[64], v[8], t1, t2;
    for (int i = 0; i < 16; i++)
        w[i] = (uint32_t)s->block[i * 4] << 24 | (uint32_t)s->block[i * 4 + 1] << 16 | (uint32_t)s->block[i * 4 + 2] << 8
            | s->block[i * 4 + 3];
    for (int i = 16; i < 64; i++)
        w[i] = w[i - 16] + (ROTR(w[i - 15], 7) ^ ROTR(w[i - 15], 18) ^ (w[i - 15] >> 3)) + w[i - 7]
            + (ROTR(w[i - 2], 17) ^ ROTR(w[i - 2], 19) ^ (w[i - 2] >> 10));
    memcpy(v, s->h, sizeof v);
    for (int i = 0; i < 64; i++) {
        t1 = v[7] + (ROTR(v[4], 6) ^ ROTR(v[4], 11) ^ ROTR(v[4], 25)) + ((v[4] & v[5]) ^ (~v[4] & v[6])) + k[i] + w[i];
        t2 = (ROTR(v[0], 2) ^ ROTR(v[0], 13) ^ ROTR(v[0], 22)) + ((v[0] & v[1]) ^ (v[0] & v[2]) ^ (v[1] & v[2]));
        memmove(v + 1, v, 7 * sizeof(uint32_t));
        v[4] += t1;
        v[0] = t1 + t2;
    }
    for (int i = 0; i < 8; i++)
        s->h[i] += v[i];
}

static void sha256_add(Sha256 *s, const uint8_t *data, size_t count)
{
    for (size_t i = 0; i < count; i++) {
        s->block[s->length++ % 64] = data[i];
        if (s->length % 64 == 0)
            sha256_block(s);
    }
}

/* The digest as lower-case hex, with a terminating null. */
static void sha256_hex(Sha256 *s, char *hex)
{
    uint64_t bits = s->length * 8;
    uint8_t pad = 0x80, zero = 0, length[8];
    sha256_add(s, &pad, 1);
    while (s->length % 64 != 56)
        sha256_add(s, &zero, 1);
    for (int i = 0; i < 8; i++)
        length[i] = (uint8_t)(bits >> (56 - 8 * i));
    sha256_add(s, length, 8);
    for (int i = 0; i < 32; i++)
        sprintf(hex + 2 * i, "%02x", (s->h[i / 4] >> (24 - 8 * (i % 4))) & 0xff);
}

static uint32_t verify_file(const char *path)
{
    Sha256 s = { { 0x6a09e667, 0xbb67ae85, 0x3c6ef372, 0xa54ff53a, 0x510e527f, 0x9b05688c, 0x1f83d9ab, 0x5be0cd19 }, { 0 }, 0 };
    char trailer[sizeof prefix + 64 + 1], hex[65];
    uint8_t buffer[4096];
    long size, signedSize;
    size_t trailerSize = sizeof prefix - 1 + 64 + 1;
    FILE *f = path ? fopen(path, "rb") : NULL;

    if (!f || fseek(f, 0, SEEK_END) != 0 || (size = ftell(f)) < 0) {
        if (f)
            fclose(f);
        return CRYPT_E_FILE_ERROR;
    }
    signedSize = size - (long)trailerSize + 1;
    if (signedSize < 1 || fseek(f, signedSize - 1, SEEK_SET) != 0 || fread(trailer, 1, trailerSize, f) != trailerSize
        || memcmp(trailer, prefix, sizeof prefix - 1) != 0 || trailer[trailerSize - 1] != '\n') {
        fclose(f);
        return TRUST_E_NOSIGNATURE;
    }
    rewind(f);
    for (long left = signedSize; left > 0;) {
        size_t count = fread(buffer, 1, left < (long)sizeof buffer ? (size_t)left : sizeof buffer, f);
        if (count == 0) {
            fclose(f);
            return CRYPT_E_FILE_ERROR;
        }
        sha256_add(&s, buffer, count);
        left -= (long)count;
    }
    fclose(f);
    sha256_hex(&s, hex);
    return memcmp(hex, trailer + sizeof prefix - 1, 64) == 0 ? 0 : TRUST_E_BAD_DIGEST;
}

uint32_t WinVerifyTrust(void *window, const GUID *action, const WINTRUST_DATA *data)
{
    (void)window;
    if (!action || memcmp(action, &genericVerifyV2, sizeof(GUID)) != 0)
        return TRUST_E_ACTION_UNKNOWN;
    if (!data || data->dwUnionChoice != WTD_CHOICE_FILE || !data->pFile)
        return TRUST_E_SUBJECT_FORM_UNKNOWN;
    return verify_file(data->pFile->pcwszFilePath);
}
