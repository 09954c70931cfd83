/*
 * Stands in for Windows Installer's msi.dll on Linux, for the updater's NativeMethods (strings are UTF-8, as
 * Mono passes CharSet.Auto strings here).
 *
 * A package is a file that starts with the 8 bytes of an MSI (compound file) header, then a line break and one
 * property per line, "Name=Value": ProductCode, UpgradeCode, ProductVersion and ProductName are required; lines
 * starting with '#' (e.g. a signature, see stubs/wintrust) are skipped. make-package.sh writes one.
 *
 * The installed products are kept in a file, one product per line, tab-separated:
 * ProductCode, UpgradeCode, VersionString, PackageName, ProductName. The file is $MSI_STANDIN_PRODUCTS, or
 * msi-products.txt in the working directory. Installing a package follows Windows Installer's rules:
 * - a package that cannot be read fails with 1619, one that is no package (or lacks a required property) with 1620;
 * - a product code already installed in another version needs REINSTALL on the command line, else 1638;
 * - the installed products with the package's upgrade code are replaced by it (a major upgrade);
 * - the product file cannot be written: 1603.
 * PackageName is the file name of the package that installed the product. A log set with MsiEnableLog gets the
 * install's steps and result.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_INSTALL_FAILURE 1603
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608
#define ERROR_INSTALL_PACKAGE_OPEN_FAILED 1619
#define ERROR_INSTALL_PACKAGE_INVALID 1620
#define ERROR_PRODUCT_VERSION 1638

#define INSTALLSTATE_INVALIDARG -2
#define INSTALLSTATE_UNKNOWN -1
#define INSTALLSTATE_DEFAULT 5
#define INSTALLUILEVEL_DEFAULT 1
#define INSTALLUILEVEL_NOCHANGE 0
#define INSTALLLOGMODE_ERROR 0x2
#define INSTALLLOGMODE_INFO 0x10
#define INSTALLLOGATTRIBUTES_APPEND 1

#define FIELDS 5
#define FIELD_LENGTH 512
#define MAX_PRODUCTS 256
#define MAX_HANDLES 16

enum { PRODUCT_CODE, UPGRADE_CODE, VERSION, PACKAGE_NAME, PRODUCT_NAME };

typedef struct {
    char field[FIELDS][FIELD_LENGTH];
} Product;

typedef struct {
    int used;
    Product package;
} Handle;

static const unsigned char msiHeader[8] = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
static const char *packageProperties[FIELDS] = { "ProductCode", "UpgradeCode", "ProductVersion", NULL, "ProductName" };

static int uiLevel = INSTALLUILEVEL_DEFAULT;
static char logFile[4096];
static uint32_t logMode;
static Handle handles[MAX_HANDLES];
/* The installed products as last read, with room for one more; the installer's calls come one at a time. */
static Product products[MAX_PRODUCTS + 1];

static const char *products_file(void)
{
    const char *file = getenv("MSI_STANDIN_PRODUCTS");
    return file && *file ? file : "msi-products.txt";
}

/* {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX} */
static int is_guid(const char *text)
{
    if (!text || strlen(text) != 38 || text[0] != '{' || text[37] != '}')
        return 0;
    for (int i = 1; i < 37; i++) {
        int dash = i == 9 || i == 14 || i == 19 || i == 24;
        if (dash ? text[i] != '-' : !strchr("0123456789abcdefABCDEF", text[i]))
            return 0;
    }
    return 1;
}

/* Copies up to the end of the line or field, cut to FIELD_LENGTH. */
static void copy_field(char *target, const char *value)
{
    size_t length = strcspn(value, "\r\n\t");
    length = length < FIELD_LENGTH ? length : FIELD_LENGTH - 1;
    memcpy(target, value, length);
    target[length] = '\0';
}

/* Reads the installed products; returns their count. */
static int read_products(void)
{
    FILE *f = fopen(products_file(), "r");
    char line[FIELDS * (FIELD_LENGTH + 1)];
    int count = 0;
    if (!f)
        return 0;
    while (count < MAX_PRODUCTS && fgets(line, sizeof line, f)) {
        char *rest = line;
        memset(&products[count], 0, sizeof(Product));
        for (int i = 0; i < FIELDS && rest; i++) {
            char *tab = strchr(rest, '\t');
            if (tab)
                *tab = '\0';
            copy_field(products[count].field[i], rest);
            rest = tab ? tab + 1 : NULL;
        }
        if (is_guid(products[count].field[PRODUCT_CODE]))
            count++;
    }
    fclose(f);
    return count;
}

static int write_products(int count)
{
    FILE *f = fopen(products_file(), "w");
    if (!f)
        return 0;
    for (int i = 0; i < count; i++)
        fprintf(f, "%s\t%s\t%s\t%s\t%s\n", products[i].field[0], products[i].field[1], products[i].field[2],
            products[i].field[3], products[i].field[4]);
    return fclose(f) == 0;
}

static void log_line(uint32_t mode, const char *format, const char *a, const char *b)
{
    FILE *f;
    char stamp[32];
    time_t now = time(NULL);
    if (!*logFile || !(logMode & mode) || !(f = fopen(logFile, "a")))
        return;
    strftime(stamp, sizeof stamp, "%H:%M:%S", localtime(&now));
    fprintf(f, "MSI (s) [%s]: ", stamp);
    fprintf(f, format, a, b);
    fputc('\n', f);
    fclose(f);
}

/* Reads a package file; returns ERROR_SUCCESS, or why it is no package. */
static uint32_t read_package(const char *path, Product *package)
{
    FILE *f = fopen(path, "rb");
    unsigned char header[8];
    char line[FIELD_LENGTH * 2];
    if (!f)
        return ERROR_INSTALL_PACKAGE_OPEN_FAILED;
    memset(package, 0, sizeof(Product));
    if (fread(header, 1, sizeof header, f) != sizeof header || memcmp(header, msiHeader, sizeof header) != 0) {
        fclose(f);
        return ERROR_INSTALL_PACKAGE_INVALID;
    }
    while (fgets(line, sizeof line, f)) {
        char *equals = strchr(line, '=');
        if (line[0] == '#' || !equals)
            continue;
        *equals = '\0';
        for (int i = 0; i < FIELDS; i++)
            if (packageProperties[i] && strcmp(line, packageProperties[i]) == 0)
                copy_field(package->field[i], equals + 1);
    }
    fclose(f);
    const char *name = strrchr(path, '/');
    copy_field(package->field[PACKAGE_NAME], name ? name + 1 : path);
    if (!is_guid(package->field[PRODUCT_CODE]) || !is_guid(package->field[UPGRADE_CODE]) || !*package->field[VERSION]
        || !*package->field[PRODUCT_NAME])
        return ERROR_INSTALL_PACKAGE_INVALID;
    return ERROR_SUCCESS;
}

static uint32_t copy_out(const char *value, char *buffer, uint32_t *length)
{
    uint32_t needed = (uint32_t)strlen(value);
    if (!length)
        return buffer ? ERROR_INVALID_PARAMETER : ERROR_SUCCESS;
    if (!buffer) {
        *length = needed;
        return ERROR_SUCCESS;
    }
    if (*length <= needed) {
        *length = needed;
        return ERROR_MORE_DATA;
    }
    memcpy(buffer, value, needed + 1);
    *length = needed;
    return ERROR_SUCCESS;
}

uint32_t MsiEnumRelatedProducts(const char *upgradeCode, uint32_t reserved, uint32_t index, char *productBuffer)
{
    int count;
    if (!is_guid(upgradeCode) || reserved != 0 || !productBuffer)
        return ERROR_INVALID_PARAMETER;
    count = read_products();
    for (int i = 0; i < count; i++) {
        if (strcasecmp(products[i].field[UPGRADE_CODE], upgradeCode) == 0 && index-- == 0) {
            strcpy(productBuffer, products[i].field[PRODUCT_CODE]);
            return ERROR_SUCCESS;
        }
    }
    return ERROR_NO_MORE_ITEMS;
}

int32_t MsiQueryProductState(const char *product)
{
    int count;
    if (!is_guid(product))
        return INSTALLSTATE_INVALIDARG;
    count = read_products();
    for (int i = 0; i < count; i++)
        if (strcasecmp(products[i].field[PRODUCT_CODE], product) == 0)
            return INSTALLSTATE_DEFAULT;
    return INSTALLSTATE_UNKNOWN;
}

/* Properties: VersionString, PackageName, ProductName. */
uint32_t MsiGetProductInfo(const char *product, const char *property, char *buffer, uint32_t *length)
{
    int count;
    if (!is_guid(product) || !property)
        return ERROR_INVALID_PARAMETER;
    count = read_products();
    for (int i = 0; i < count; i++) {
        if (strcasecmp(products[i].field[PRODUCT_CODE], product) != 0)
            continue;
        if (strcmp(property, "VersionString") == 0)
            return copy_out(products[i].field[VERSION], buffer, length);
        if (strcmp(property, "PackageName") == 0)
            return copy_out(products[i].field[PACKAGE_NAME], buffer, length);
        if (strcmp(property, "ProductName") == 0)
            return copy_out(products[i].field[PRODUCT_NAME], buffer, length);
        return ERROR_UNKNOWN_PROPERTY;
    }
    return ERROR_UNKNOWN_PRODUCT;
}

uint32_t MsiOpenPackageEx(const char *path, uint32_t options, uint32_t *handle)
{
    uint32_t result;
    (void)options;
    if (!path || !handle)
        return ERROR_INVALID_PARAMETER;
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (handles[i].used)
            continue;
        if ((result = read_package(path, &handles[i].package)) != ERROR_SUCCESS)
            return result;
        handles[i].used = 1;
        *handle = (uint32_t)i + 1;
        return ERROR_SUCCESS;
    }
    return ERROR_INSTALL_FAILURE;
}

/* Properties: ProductCode, UpgradeCode, ProductVersion, ProductName. */
uint32_t MsiGetProductProperty(uint32_t handle, const char *property, char *buffer, uint32_t *length)
{
    if (handle < 1 || handle > MAX_HANDLES || !handles[handle - 1].used)
        return ERROR_INVALID_HANDLE;
    for (int i = 0; i < FIELDS; i++)
        if (property && packageProperties[i] && strcmp(property, packageProperties[i]) == 0)
            return copy_out(handles[handle - 1].package.field[i], buffer, length);
    return copy_out("", buffer, length);
}

uint32_t MsiCloseHandle(uint32_t handle)
{
    if (handle < 1 || handle > MAX_HANDLES || !handles[handle - 1].used)
        return ERROR_INVALID_HANDLE;
    handles[handle - 1].used = 0;
    return ERROR_SUCCESS;
}

int32_t MsiSetInternalUI(int32_t level, void *window)
{
    int previous = uiLevel;
    (void)window;
    if (level != INSTALLUILEVEL_NOCHANGE)
        uiLevel = level;
    return previous;
}

uint32_t MsiEnableLog(uint32_t mode, const char *path, uint32_t attributes)
{
    snprintf(logFile, sizeof logFile, "%s", path ? path : "");
    logMode = mode;
    if (*logFile && !(attributes & INSTALLLOGATTRIBUTES_APPEND)) {
        FILE *f = fopen(logFile, "w");
        if (f)
            fclose(f);
    }
    return ERROR_SUCCESS;
}

uint32_t MsiInstallProduct(const char *path, const char *commandLine)
{
    Product package;
    int count, kept = 0;
    uint32_t result;
    char code[16];
    const char *reinstall = commandLine ? strstr(commandLine, "REINSTALL=") : NULL;

    log_line(INSTALLLOGMODE_INFO, "Installing package %s, command line: %s", path ? path : "", commandLine ? commandLine : "");
    if (!path)
        return ERROR_INVALID_PARAMETER;
    result = read_package(path, &package);
    if (result == ERROR_SUCCESS) {
        count = read_products();
        for (int i = 0; i < count; i++) {
            Product *installed = &products[i];
            if (strcasecmp(installed->field[PRODUCT_CODE], package.field[PRODUCT_CODE]) == 0
                && strcmp(installed->field[VERSION], package.field[VERSION]) != 0
                && !reinstall) {
                log_line(INSTALLLOGMODE_ERROR, "Another version of this product is already installed: %s %s",
                    installed->field[PRODUCT_NAME], installed->field[VERSION]);
                result = ERROR_PRODUCT_VERSION;
                break;
            }
            if (strcasecmp(installed->field[UPGRADE_CODE], package.field[UPGRADE_CODE]) == 0) {
                log_line(INSTALLLOGMODE_INFO, "Removing %s %s", installed->field[PRODUCT_NAME], installed->field[VERSION]);
                continue;
            }
            products[kept++] = *installed;
        }
    }
    if (result == ERROR_SUCCESS) {
        products[kept++] = package;
        if (!write_products(kept)) {
            log_line(INSTALLLOGMODE_ERROR, "Cannot write the installed products to %s%s", products_file(), "");
            result = ERROR_INSTALL_FAILURE;
        }
    }
    snprintf(code, sizeof code, "%u", result);
    if (result == ERROR_SUCCESS)
        log_line(INSTALLLOGMODE_INFO, "Product: %s %s -- Installation completed successfully.", package.field[PRODUCT_NAME], package.field[VERSION]);
    else
        log_line(INSTALLLOGMODE_ERROR, "Product: %s -- Installation failed, error %s.", path, code);
    return result;
}
