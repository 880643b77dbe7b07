/*
 * Stand-in for winspool.drv (the Windows print spooler), built as libwinspool.drv.so;
 * dllmap.config points Mono's winspool.drv imports here.
 *  - EnumPortsA: the ports this machine offers are the device files and pseudo-terminals in the
 *    port folder the kernel32 stand-in opens them from (POSSUITE_PORTS, default
 *    /tmp/possuite-ports); COM and LPT names get the colon Windows shows ("COM1:"). USB
 *    device names (\\?\usb#vid_...#..., with '#') are devices, not spooler ports, and are left out.
 *  - OpenPrinter, GetPrinter, SetPrinter (level 2), ClosePrinter: the printers are the keys a
 *    Windows install keeps under HKLM\SYSTEM\CurrentControlSet\Control\Print\Printers, read
 *    from Mono's registry files (MONO_REGISTRY_PATH, default /etc/mono/registry): values
 *    Port, Printer Driver and Attributes; SetPrinter writes the port back.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_LEVEL 124
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_PRINTER_NAME 1801

typedef struct {
    char *pPortName;
    char *pMonitorName;
    char *pDescription;
    uint32_t fPortType;
    uint32_t Reserved;
} PORT_INFO_2;

typedef struct {
    char *pServerName, *pPrinterName, *pShareName, *pPortName, *pDriverName, *pComment, *pLocation;
    void *pDevMode;
    char *pSepFile, *pPrintProcessor, *pDatatype, *pParameters;
    void *pSecurityDescriptor;
    uint32_t Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
} PRINTER_INFO_2;

/* ---- ports ---- */

static int by_name(const struct dirent **a, const struct dirent **b)
{
    return strcmp((*a)->d_name, (*b)->d_name);
}

int EnumPortsA(const char *server, uint32_t level, uint8_t *buf, uint32_t size,
               uint32_t *needed, uint32_t *returned)
{
    const char *dir = getenv("POSSUITE_PORTS");
    struct dirent **names = NULL;
    int n, i, count = 0;
    size_t rec = level == 1 ? sizeof(char *) : sizeof(PORT_INFO_2), total = 0;
    char *strings;
    (void)server;
    if (level != 1 && level != 2) {
        errno = ERROR_INVALID_LEVEL;
        return 0;
    }
    n = scandir(dir && *dir ? dir : "/tmp/possuite-ports", &names, NULL, by_name);
    for (i = 0; i < n; i++) {
        if (names[i]->d_name[0] == '.' || strchr(names[i]->d_name, '#')) continue;
        count++;
        total += rec + strlen(names[i]->d_name) + 2 + (level == 2 ? 2 * sizeof "Local Port" : 0);
    }
    if (needed) *needed = (uint32_t)total;
    if (returned) *returned = 0;
    if (buf == NULL || size < total) {
        for (i = 0; i < n; i++) free(names[i]);
        free(names);
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    strings = (char *)buf + rec * (size_t)count;
    count = 0;
    for (i = 0; i < n; i++) {
        const char *name = names[i]->d_name;
        char *port = strings;
        if (name[0] != '.' && !strchr(name, '#')) {
            strings += sprintf(strings, "%s%s", name,
                               (!strncasecmp(name, "COM", 3) || !strncasecmp(name, "LPT", 3)) ? ":" : "") + 1;
            if (level == 1) {
                ((char **)buf)[count] = port;
            } else {
                PORT_INFO_2 *info = (PORT_INFO_2 *)buf + count;
                info->pPortName = port;
                info->pMonitorName = strcpy(strings, "Local Port");
                strings += sizeof "Local Port";
                info->pDescription = strcpy(strings, "Local Port");
                strings += sizeof "Local Port";
                info->fPortType = 1 | 2; /* write, read */
                info->Reserved = 0;
            }
            count++;
        }
        free(names[i]);
    }
    free(names);
    if (returned) *returned = (uint32_t)count;
    errno = 0;
    return 1;
}

/* ---- printers ---- */

typedef struct {
    char path[4096];
    char *name, *port, *driver;
    uint32_t attributes;
} printer_t;

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *text;
    long len;
    if (f == NULL) return NULL;
    fseek(f, 0, SEEK_END);
    len = ftell(f);
    rewind(f);
    text = calloc(1, (size_t)len + 1);
    if (fread(text, 1, (size_t)len, f) != (size_t)len) text[0] = '\0';
    fclose(f);
    return text;
}

/* Finds <value name="NAME" type="...">TEXT</value>; sets *start and *end around TEXT. */
static int find_value(const char *xml, const char *name, const char **start, const char **end)
{
    char tag[300];
    const char *p;
    snprintf(tag, sizeof tag, "name=\"%s\"", name);
    if (xml == NULL || (p = strstr(xml, tag)) == NULL || (p = strchr(p, '>')) == NULL) return 0;
    *start = p + 1;
    *end = strstr(*start, "</value>");
    return *end != NULL;
}

static char *value_text(const char *xml, const char *name)
{
    const char *s, *e;
    char *out, *o;
    if (!find_value(xml, name, &s, &e)) return strdup("");
    out = o = calloc(1, (size_t)(e - s) + 1);
    while (s < e) {
        static const char *ents[][2] = {{"&amp;", "&"}, {"&lt;", "<"}, {"&gt;", ">"}, {"&quot;", "\""}, {"&apos;", "'"}};
        size_t k, done = 0;
        for (k = 0; k < 5 && !done; k++)
            if (strncmp(s, ents[k][0], strlen(ents[k][0])) == 0) {
                *o++ = ents[k][1][0];
                s += strlen(ents[k][0]);
                done = 1;
            }
        if (!done) *o++ = *s++;
    }
    return out;
}

int OpenPrinter(const char *name, void **handle, void *defaults)
{
    const char *store = getenv("MONO_REGISTRY_PATH");
    printer_t *p;
    char *xml;
    size_t i, start;
    struct stat st;
    (void)defaults;
    if (handle) *handle = NULL;
    if (name == NULL || handle == NULL) {
        errno = ERROR_INVALID_PRINTER_NAME;
        return 0;
    }
    p = calloc(1, sizeof *p);
    snprintf(p->path, sizeof p->path, "%s/LocalMachine/system/currentcontrolset/control/print/printers/",
             store && *store ? store : "/etc/mono/registry");
    start = strlen(p->path);
    snprintf(p->path + start, sizeof p->path - start, "%s", name);
    for (i = start; p->path[i]; i++) p->path[i] = (char)tolower((unsigned char)p->path[i]);
    if (stat(p->path, &st) != 0 || !S_ISDIR(st.st_mode)) {
        free(p);
        errno = ERROR_INVALID_PRINTER_NAME;
        return 0;
    }
    strncat(p->path, "/values.xml", sizeof p->path - strlen(p->path) - 1);
    xml = read_file(p->path);
    p->name = strdup(name);
    p->port = value_text(xml, "Port");
    p->driver = value_text(xml, "Printer Driver");
    {
        char *a = value_text(xml, "Attributes");
        p->attributes = (uint32_t)strtoul(a, NULL, 10);
        free(a);
    }
    free(xml);
    *handle = p;
    errno = 0;
    return 1;
}

int ClosePrinter(void *handle)
{
    printer_t *p = handle;
    if (p == NULL) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    free(p->name);
    free(p->port);
    free(p->driver);
    free(p);
    return 1;
}

int GetPrinter(void *handle, uint32_t level, uint8_t *buf, uint32_t size, uint32_t *needed)
{
    printer_t *p = handle;
    PRINTER_INFO_2 *info = (PRINTER_INFO_2 *)buf;
    uint32_t total;
    if (p == NULL) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (level != 2) {
        errno = ERROR_INVALID_LEVEL;
        return 0;
    }
    total = (uint32_t)(sizeof(PRINTER_INFO_2) + strlen(p->name) + strlen(p->port) + strlen(p->driver) + 3);
    if (needed) *needed = total;
    if (buf == NULL || size < total) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    /* The strings stay with the handle, valid until ClosePrinter. */
    memset(info, 0, sizeof *info);
    info->pPrinterName = p->name;
    info->pPortName = p->port;
    info->pDriverName = p->driver;
    info->Attributes = p->attributes;
    info->Priority = 1;
    info->DefaultPriority = 1;
    errno = 0;
    return 1;
}

int SetPrinter(void *handle, uint32_t level, const uint8_t *buf, uint32_t command)
{
    printer_t *p = handle;
    const PRINTER_INFO_2 *info = (const PRINTER_INFO_2 *)buf;
    char *xml, tmp[4200];
    const char *s, *e;
    FILE *f;
    (void)command;
    if (p == NULL) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (level != 2 || info == NULL || info->pPortName == NULL) {
        errno = ERROR_INVALID_LEVEL;
        return 0;
    }
    xml = read_file(p->path);
    snprintf(tmp, sizeof tmp, "%s.tmp", p->path);
    if ((f = fopen(tmp, "w")) == NULL) {
        free(xml);
        errno = ERROR_NOT_ENOUGH_MEMORY;
        return 0;
    }
    if (find_value(xml, "Port", &s, &e)) {
        fwrite(xml, 1, (size_t)(s - xml), f);
    } else {
        const char *close = xml ? strstr(xml, "</values>") : NULL;
        if (close) fwrite(xml, 1, (size_t)(close - xml), f);
        else fputs("<values>\n", f);
        fputs("<value name=\"Port\"\ntype=\"string\">", f);
        s = e = NULL;
    }
    for (const char *c = info->pPortName; *c; c++) {
        if (*c == '&') fputs("&amp;", f);
        else if (*c == '<') fputs("&lt;", f);
        else if (*c == '>') fputs("&gt;", f);
        else fputc(*c, f);
    }
    if (e) fputs(e, f);
    else fputs("</value>\n</values>\n", f);
    fclose(f);
    free(xml);
    rename(tmp, p->path);
    free(p->port);
    p->port = strdup(info->pPortName);
    errno = 0;
    return 1;
}
