/*
 * Stand-in for the five kernel32.dll functions that DLATest imports (IniFile's INI reads and
 * RP1210's library loading), for running the program under Mono on Linux. Mono sends kernel32
 * imports to its own process, so this library is loaded into it with LD_PRELOAD.
 *
 * As on Windows, a bare file name is looked up in the Windows directory, here the folder that
 * the WINDIR environment variable names: INI files in it, adapter libraries in its System32
 * folder. Libraries are loaded with dlopen, whatever their file name ends with.
 */
#include <ctype.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static void windows_path(char *path, size_t size, const char *folder, const char *name)
{
    if (strchr(name, '/') || strchr(name, '\\'))
        snprintf(path, size, "%s", name);
    else
        snprintf(path, size, "%s%s/%s", getenv("WINDIR") ? getenv("WINDIR") : ".", folder, name);
}

static char *trim(char *s)
{
    char *end = s + strlen(s);
    while (isspace((unsigned char)*s))
        s++;
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

/* Copies the value of key in section into value and returns 1, or returns 0 when it is missing. */
static int read_value(const char *file, const char *section, const char *key, char *value, size_t size)
{
    char path[4096], line[8192], *s, *eq;
    int in_section = 0, found = 0;
    FILE *f;

    windows_path(path, sizeof path, "", file);
    if (!(f = fopen(path, "r")))
        return 0;
    while (!found && fgets(line, sizeof line, f)) {
        s = trim(line);
        if (*s == '[') {
            if ((eq = strchr(s, ']')))
                *eq = '\0';
            in_section = strcasecmp(trim(s + 1), section) == 0;
        } else if (in_section && (eq = strchr(s, '='))) {
            *eq = '\0';
            if (strcasecmp(trim(s), key) == 0) {
                snprintf(value, size, "%s", trim(eq + 1));
                found = 1;
            }
        }
    }
    fclose(f);
    return found;
}

int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
                            char *returned, int size, const char *file)
{
    char value[8192];
    int length;

    if (!read_value(file, section, key, value, sizeof value))
        snprintf(value, sizeof value, "%s", defaultValue ? defaultValue : "");
    if (size <= 0)
        return 0;
    length = (int)strlen(value);
    if (length > size - 1)
        length = size - 1;
    memcpy(returned, value, length);
    returned[length] = '\0';
    return length;
}

int GetPrivateProfileInt(const char *section, const char *key, int defaultValue, const char *file)
{
    char value[8192], *end;
    long number;

    if (!read_value(file, section, key, value, sizeof value))
        return defaultValue;
    number = strtol(value, &end, 10);
    return end == value ? defaultValue : (int)number;
}

void *LoadLibrary(const char *name)
{
    char path[4096];

    windows_path(path, sizeof path, "/System32", name);
    return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
    return dlsym(module, name);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
