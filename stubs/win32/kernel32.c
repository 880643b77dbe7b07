/*
 * Stand-in for kernel32.dll (Windows), built as libkernel32.dll.so; dllmap.config points
 * Mono's kernel32.dll / kernel32 imports here. Only the functions the suite calls:
 *  - GetUserDefaultLangID, GetOEMCP: from the locale (LC_ALL, else LANG); "ja..." is Japanese.
 *  - GetPrivateProfileString: reads the INI file it is given.
 *  - CreateFile, ReadFile, WriteFile (plain and overlapped), GetOverlappedResult, PurgeComm,
 *    GetCommState, SetCommState, GetCommTimeouts, SetCommTimeouts: a port name (\\.\COM1,
 *    LPT1, USB001, a USB symbolic name \\?\usb#...) opens the device file or pseudo-terminal of
 *    that name in the folder named by POSSUITE_PORTS (default /tmp/possuite-ports); a name
 *    starting with '/' is opened as given, and so is a bare COM10 or higher (a file in the current
 *    folder, as on Windows). A terminal is put in raw mode; the DCB acts on it.
 *  - RtlZeroMemory.
 *  - LoadLibrary, GetProcAddress, FreeLibrary: dlopen/dlsym/dlclose; for "dir\X.dll" Mono's
 *    name "dir/libX.dll.so" is tried too.
 * Win32 errors are handed back in errno, which Mono reads for Marshal.GetLastWin32Error.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_GEN_FAILURE 31
#define ERROR_FILE_EXISTS 80
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MOD_NOT_FOUND 126
#define ERROR_PROC_NOT_FOUND 127
#define ERROR_BUSY 170
#define ERROR_OPERATION_ABORTED 995
#define ERROR_IO_INCOMPLETE 996
#define ERROR_IO_PENDING 997
#define ERROR_IO_DEVICE 1117

#define STATUS_PENDING 0x103u
#define STATUS_CANCELLED 0xC0000120u
#define STATUS_IO_DEVICE_ERROR 0xC0000185u

#define MAXDWORD 0xFFFFFFFFu
#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u
#define FILE_FLAG_OVERLAPPED 0x40000000u
#define PURGE_TXABORT 1u
#define PURGE_RXABORT 2u
#define PURGE_TXCLEAR 4u
#define PURGE_RXCLEAR 8u

typedef struct {
    uintptr_t Internal;
    uintptr_t InternalHigh;
    uint32_t Offset;
    uint32_t OffsetHigh;
    void *hEvent;
} OVERLAPPED;

typedef struct {
    uint32_t ReadIntervalTimeout;
    uint32_t ReadTotalTimeoutMultiplier;
    uint32_t ReadTotalTimeoutConstant;
    uint32_t WriteTotalTimeoutMultiplier;
    uint32_t WriteTotalTimeoutConstant;
} COMMTIMEOUTS;

typedef struct {
    uint32_t DCBlength;
    uint32_t BaudRate;
    uint32_t flags;
    uint16_t wReserved;
    uint16_t XonLim;
    uint16_t XoffLim;
    uint8_t ByteSize;
    uint8_t Parity;
    uint8_t StopBits;
    char XonChar;
    char XoffChar;
    char ErrorChar;
    char EofChar;
    char EvtChar;
    uint16_t wReserved1;
} DCB;

/* DCB flag bits */
#define F_BINARY 0x1u
#define F_OUTX_CTS 0x4u
#define F_OUTX 0x100u
#define F_INX 0x200u
#define RTS_SHIFT 12
#define RTS_HANDSHAKE 2u

/* ---- language and code page ---- */

static const char *locale_name(void)
{
    const char *l = getenv("LC_ALL");
    if (l == NULL || *l == '\0') l = getenv("LANG");
    return l ? l : "";
}

uint16_t GetUserDefaultLangID(void)
{
    return strncmp(locale_name(), "ja", 2) == 0 ? 0x411 : 0x409;
}

uint32_t GetOEMCP(void)
{
    const char *l = locale_name();
    if (strncmp(l, "ja", 2) == 0) return 932;
    if (strncmp(l, "zh_CN", 5) == 0 || strncmp(l, "zh_SG", 5) == 0) return 936;
    if (strncmp(l, "ko", 2) == 0) return 949;
    if (strncmp(l, "zh", 2) == 0) return 950;
    return 437;
}

/* ---- INI files ---- */

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n')) *--e = '\0';
    return s;
}

static FILE *open_windows_path(const char *path, const char *mode)
{
    char buf[4096];
    size_t i;
    FILE *f = fopen(path, mode);
    if (f != NULL || strchr(path, '\\') == NULL || strlen(path) >= sizeof buf) return f;
    for (i = 0; path[i]; i++) buf[i] = path[i] == '\\' ? '/' : path[i];
    buf[i] = '\0';
    return fopen(buf, mode);
}

uint32_t GetPrivateProfileString(const char *app, const char *key, const char *def,
                                 char *out, uint32_t size, const char *file)
{
    char line[4096];
    char *found = NULL;
    const char *src;
    size_t n;
    FILE *f = (file && app && key) ? open_windows_path(file, "r") : NULL;
    if (out == NULL || size == 0) return 0;
    if (f != NULL) {
        int in = 0, first = 1;
        while (found == NULL && fgets(line, sizeof line, f)) {
            char *s = line, *eq;
            if (first && (unsigned char)s[0] == 0xEF && (unsigned char)s[1] == 0xBB && (unsigned char)s[2] == 0xBF) s += 3;
            first = 0;
            s = trim(s);
            if (*s == '[') {
                char *end = strchr(s, ']');
                if (end) *end = '\0';
                in = strcasecmp(trim(s + 1), app) == 0;
                continue;
            }
            if (!in || *s == ';' || (eq = strchr(s, '=')) == NULL) continue;
            *eq = '\0';
            if (strcasecmp(trim(s), key) == 0) {
                found = trim(eq + 1);
                n = strlen(found);
                if (n >= 2 && (found[0] == '"' || found[0] == '\'') && found[n - 1] == found[0]) {
                    found[n - 1] = '\0';
                    found++;
                }
            }
        }
        fclose(f);
    }
    src = found ? found : (def ? def : "");
    n = strlen(src);
    if (found == NULL)
        while (n > 0 && src[n - 1] == ' ') n--;
    if (n > size - 1) n = size - 1;
    memcpy(out, src, n);
    out[n] = '\0';
    errno = 0;
    return (uint32_t)n;
}

/* ---- memory ---- */

void RtlZeroMemory(void *dest, size_t size)
{
    memset(dest, 0, size);
}

/* ---- ports ---- */

typedef struct op {
    pthread_t thread;
    int fd, is_read;
    uint8_t *buf;
    uint32_t len;
    OVERLAPPED *ov;
    volatile int cancel;
} op_t;

typedef struct {
    int overlapped, tty;
    DCB dcb;
    COMMTIMEOUTS timeouts;
    op_t *rd, *wr;
} port_t;

#define MAX_PORTS 4096
static port_t *ports[MAX_PORTS];
static pthread_mutex_t ports_lock = PTHREAD_MUTEX_INITIALIZER;

static int win_error(int e)
{
    switch (e) {
    case ENOENT: case ENOTDIR: return ERROR_FILE_NOT_FOUND;
    case EACCES: case EPERM: case EROFS: return ERROR_ACCESS_DENIED;
    case EBADF: return ERROR_INVALID_HANDLE;
    case EEXIST: return ERROR_FILE_EXISTS;
    case EBUSY: return ERROR_BUSY;
    case EIO: return ERROR_IO_DEVICE;
    default: return ERROR_GEN_FAILURE;
    }
}

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

static port_t *port_of(void *h)
{
    intptr_t fd = (intptr_t)h;
    port_t *p;
    if (fd < 0 || fd >= MAX_PORTS) return NULL;
    pthread_mutex_lock(&ports_lock);
    p = ports[fd];
    pthread_mutex_unlock(&ports_lock);
    return p;
}

/* Stops a pending overlapped operation and waits for its thread; its OVERLAPPED reads cancelled. */
static void op_cancel(op_t *o)
{
    if (o == NULL) return;
    o->cancel = 1;
    pthread_join(o->thread, NULL);
    free(o);
}

static struct {
    uint32_t rate;
    speed_t speed;
} speeds[] = {
    {110, B110}, {300, B300}, {600, B600}, {1200, B1200}, {2400, B2400}, {4800, B4800},
    {9600, B9600}, {19200, B19200}, {38400, B38400}, {57600, B57600}, {115200, B115200},
    {230400, B230400}, {460800, B460800}, {921600, B921600},
};

/* Reads the terminal's real line settings into the DCB. */
static void dcb_from_termios(int fd, DCB *d)
{
    struct termios t;
    size_t i;
    if (tcgetattr(fd, &t) != 0) return;
    for (i = 0; i < sizeof speeds / sizeof speeds[0]; i++)
        if (cfgetospeed(&t) == speeds[i].speed) d->BaudRate = speeds[i].rate;
    switch (t.c_cflag & CSIZE) {
    case CS5: d->ByteSize = 5; break;
    case CS6: d->ByteSize = 6; break;
    case CS7: d->ByteSize = 7; break;
    default: d->ByteSize = 8; break;
    }
    if (!(t.c_cflag & PARENB)) d->Parity = 0;
    else if (t.c_cflag & CMSPAR) d->Parity = (t.c_cflag & PARODD) ? 3 : 4;
    else d->Parity = (t.c_cflag & PARODD) ? 1 : 2;
    d->StopBits = (t.c_cflag & CSTOPB) ? (d->StopBits ? d->StopBits : 2) : 0;
    d->flags &= ~(F_OUTX_CTS | F_OUTX | F_INX);
    if (t.c_cflag & CRTSCTS) d->flags |= F_OUTX_CTS;
    if (t.c_iflag & IXON) d->flags |= F_OUTX;
    if (t.c_iflag & IXOFF) d->flags |= F_INX;
    d->XonChar = (char)t.c_cc[VSTART];
    d->XoffChar = (char)t.c_cc[VSTOP];
}

void *CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
                 uint32_t disposition, uint32_t flags, void *templ)
{
    char path[4096];
    const char *dir = getenv("POSSUITE_PORTS");
    int oflags = O_NOCTTY | O_CLOEXEC | O_NONBLOCK, fd;
    size_t i, start;
    port_t *p;
    (void)share; (void)security; (void)templ;
    if (name == NULL || *name == '\0') {
        errno = ERROR_FILE_NOT_FOUND;
        return (void *)(intptr_t)-1;
    }
    if (name[0] == '/' || ((!strncasecmp(name, "COM", 3) || !strncasecmp(name, "LPT", 3)) &&
                           isdigit((unsigned char)name[3]) && isdigit((unsigned char)name[4]))) {
        /* Without \\.\ only COM1-COM9 and LPT1-LPT9 name devices: "COM10" is a file in the
           current folder, as on Windows. */
        snprintf(path, sizeof path, "%s", name);
    } else {
        if (strncmp(name, "\\\\.\\", 4) == 0 || strncmp(name, "\\\\?\\", 4) == 0) name += 4;
        snprintf(path, sizeof path, "%s/", dir && *dir ? dir : "/tmp/possuite-ports");
        start = strlen(path);
        snprintf(path + start, sizeof path - start, "%s", name);
        for (i = start; path[i]; i++)
            if (path[i] == '\\' || path[i] == '/') path[i] = '_';
        if (i > start && path[i - 1] == ':') path[i - 1] = '\0';
    }
    if ((access & GENERIC_READ) && (access & GENERIC_WRITE)) oflags |= O_RDWR;
    else if (access & GENERIC_WRITE) oflags |= O_WRONLY;
    else oflags |= O_RDONLY;
    switch (disposition) {
    case 1: oflags |= O_CREAT | O_EXCL; break;  /* CREATE_NEW */
    case 2: oflags |= O_CREAT | O_TRUNC; break; /* CREATE_ALWAYS */
    case 4: oflags |= O_CREAT; break;           /* OPEN_ALWAYS */
    case 5: oflags |= O_TRUNC; break;           /* TRUNCATE_EXISTING */
    default: break;                             /* OPEN_EXISTING */
    }
    fd = open(path, oflags, 0666);
    if (fd < 0) {
        errno = win_error(errno);
        return (void *)(intptr_t)-1;
    }
    if (fd >= MAX_PORTS) {
        close(fd);
        errno = ERROR_GEN_FAILURE;
        return (void *)(intptr_t)-1;
    }
    p = calloc(1, sizeof *p);
    p->overlapped = (flags & FILE_FLAG_OVERLAPPED) != 0;
    p->dcb.DCBlength = sizeof(DCB);
    p->dcb.BaudRate = 9600;
    p->dcb.flags = F_BINARY;
    p->dcb.ByteSize = 8;
    p->dcb.XonChar = 0x11;
    p->dcb.XoffChar = 0x13;
    p->tty = isatty(fd);
    if (p->tty) {
        struct termios t;
        if (tcgetattr(fd, &t) == 0) {
            cfmakeraw(&t);
            t.c_cflag |= CLOCAL | CREAD;
            t.c_cc[VMIN] = 0;
            t.c_cc[VTIME] = 0;
            tcsetattr(fd, TCSANOW, &t);
        }
        dcb_from_termios(fd, &p->dcb);
    }
    pthread_mutex_lock(&ports_lock);
    if (ports[fd] != NULL) {
        /* The handle number was used before and never closed through here: drop the old state. */
        op_cancel(ports[fd]->rd);
        op_cancel(ports[fd]->wr);
        free(ports[fd]);
    }
    ports[fd] = p;
    pthread_mutex_unlock(&ports_lock);
    errno = 0;
    return (void *)(intptr_t)fd;
}

/* Waits up to wait_ms (-1: no limit) for the fd to be ready; 1 ready, 0 timed out, -1 error. */
static int wait_fd(int fd, short events, int wait_ms)
{
    struct pollfd pfd;
    int r;
    pfd.fd = fd;
    pfd.events = events;
    do {
        r = poll(&pfd, 1, wait_ms);
    } while (r < 0 && errno == EINTR);
    if (r < 0) return -1;
    if (r > 0 && (pfd.revents & POLLNVAL)) {
        errno = EBADF;
        return -1;
    }
    return r > 0;
}

static void *op_main(void *arg)
{
    op_t *o = arg;
    uint32_t done = 0;
    uintptr_t status = STATUS_PENDING;
    while (status == STATUS_PENDING) {
        int r;
        ssize_t k;
        if (o->cancel) {
            status = STATUS_CANCELLED;
            break;
        }
        r = wait_fd(o->fd, o->is_read ? POLLIN : POLLOUT, 50);
        if (r == 0) continue;
        if (r < 0) {
            status = STATUS_IO_DEVICE_ERROR;
            break;
        }
        k = o->is_read ? read(o->fd, o->buf, o->len) : write(o->fd, o->buf + done, o->len - done);
        if (k < 0 && (errno == EAGAIN || errno == EINTR)) continue;
        if (k < 0) status = STATUS_IO_DEVICE_ERROR;
        else if (o->is_read) {
            done = (uint32_t)k;
            status = 0;
        } else if ((done += (uint32_t)k) == o->len) status = 0;
    }
    o->ov->InternalHigh = done;
    __atomic_store_n(&o->ov->Internal, status, __ATOMIC_RELEASE);
    return NULL;
}

/* Starts an overlapped read or write; it completes in its own thread, as a device's would. */
static int op_start(port_t *p, int fd, int is_read, void *buf, uint32_t len, OVERLAPPED *ov)
{
    op_t *o = calloc(1, sizeof *o), **slot = is_read ? &p->rd : &p->wr;
    o->fd = fd;
    o->is_read = is_read;
    o->buf = buf;
    o->len = len;
    o->ov = ov;
    pthread_mutex_lock(&ports_lock);
    op_cancel(*slot);
    ov->InternalHigh = 0;
    __atomic_store_n(&ov->Internal, (uintptr_t)STATUS_PENDING, __ATOMIC_RELEASE);
    *slot = o;
    pthread_create(&o->thread, NULL, op_main, o);
    pthread_mutex_unlock(&ports_lock);
    errno = ERROR_IO_PENDING;
    return 0;
}

int ReadFile(void *h, void *buf, uint32_t len, uint32_t *read_count, OVERLAPPED *ov)
{
    int fd = (int)(intptr_t)h;
    port_t *p = port_of(h);
    COMMTIMEOUTS t;
    uint32_t got = 0;
    long long start = now_ms(), total = -1;
    int any = 0;
    if (read_count) *read_count = 0;
    if (p == NULL) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (ov != NULL && p->overlapped) return op_start(p, fd, 1, buf, len, ov);
    t = p->timeouts;
    if (t.ReadIntervalTimeout == MAXDWORD && t.ReadTotalTimeoutMultiplier == 0 && t.ReadTotalTimeoutConstant == 0) {
        total = 0;
    } else if (t.ReadIntervalTimeout == MAXDWORD && t.ReadTotalTimeoutMultiplier == MAXDWORD) {
        total = t.ReadTotalTimeoutConstant;
        any = 1;
    } else if (t.ReadTotalTimeoutMultiplier || t.ReadTotalTimeoutConstant) {
        total = (long long)t.ReadTotalTimeoutMultiplier * len + t.ReadTotalTimeoutConstant;
    }
    while (got < len) {
        long long wait = -1;
        int r;
        ssize_t k;
        if (total >= 0) {
            wait = total - (now_ms() - start);
            if (wait < 0) wait = 0;
        }
        if (got > 0 && t.ReadIntervalTimeout && t.ReadIntervalTimeout != MAXDWORD &&
            (wait < 0 || wait > t.ReadIntervalTimeout))
            wait = t.ReadIntervalTimeout;
        r = wait_fd(fd, POLLIN, (int)wait);
        if (r == 0) break;
        k = r < 0 ? -1 : read(fd, (uint8_t *)buf + got, len - got);
        if (k < 0 && (errno == EAGAIN || errno == EINTR)) continue;
        if (k < 0) {
            if (read_count) *read_count = got;
            errno = win_error(errno);
            return 0;
        }
        if (k == 0) break; /* end of a plain file */
        got += (uint32_t)k;
        if (any) break;
    }
    if (read_count) *read_count = got;
    errno = 0;
    return 1;
}

int WriteFile(void *h, const void *buf, uint32_t len, uint32_t *written, OVERLAPPED *ov)
{
    int fd = (int)(intptr_t)h;
    port_t *p = port_of(h);
    uint32_t done = 0;
    long long start = now_ms(), total = -1;
    if (written) *written = 0;
    if (p == NULL) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (ov != NULL && p->overlapped) return op_start(p, fd, 0, (void *)buf, len, ov);
    if (p->timeouts.WriteTotalTimeoutMultiplier || p->timeouts.WriteTotalTimeoutConstant)
        total = (long long)p->timeouts.WriteTotalTimeoutMultiplier * len + p->timeouts.WriteTotalTimeoutConstant;
    while (done < len) {
        long long wait = -1;
        int r;
        ssize_t k;
        if (total >= 0) {
            wait = total - (now_ms() - start);
            if (wait < 0) wait = 0;
        }
        r = wait_fd(fd, POLLOUT, (int)wait);
        if (r == 0) break; /* write time-out: the count tells what went out */
        k = r < 0 ? -1 : write(fd, (const uint8_t *)buf + done, len - done);
        if (k < 0 && (errno == EAGAIN || errno == EINTR)) continue;
        if (k < 0) {
            if (written) *written = done;
            errno = win_error(errno);
            return 0;
        }
        done += (uint32_t)k;
    }
    if (written) *written = done;
    errno = 0;
    return 1;
}

int GetOverlappedResult(void *h, OVERLAPPED *ov, uint32_t *transferred, int wait)
{
    uintptr_t status;
    (void)h;
    if (ov == NULL) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    while ((status = __atomic_load_n(&ov->Internal, __ATOMIC_ACQUIRE)) == STATUS_PENDING) {
        if (!wait) {
            errno = ERROR_IO_INCOMPLETE;
            return 0;
        }
        usleep(1000);
    }
    if (transferred) *transferred = (uint32_t)ov->InternalHigh;
    switch (status) {
    case 0: errno = 0; return 1;
    case STATUS_CANCELLED: errno = ERROR_OPERATION_ABORTED; return 0;
    default: errno = ERROR_IO_DEVICE; return 0;
    }
}

int PurgeComm(void *h, uint32_t flags)
{
    int fd = (int)(intptr_t)h;
    port_t *p = port_of(h);
    if (p == NULL) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    pthread_mutex_lock(&ports_lock);
    if (flags & PURGE_RXABORT) {
        op_cancel(p->rd);
        p->rd = NULL;
    }
    if (flags & PURGE_TXABORT) {
        op_cancel(p->wr);
        p->wr = NULL;
    }
    pthread_mutex_unlock(&ports_lock);
    if (p->tty && (flags & PURGE_RXCLEAR)) tcflush(fd, TCIFLUSH);
    if (p->tty && (flags & PURGE_TXCLEAR)) tcflush(fd, TCOFLUSH);
    errno = 0;
    return 1;
}

int GetCommTimeouts(void *h, COMMTIMEOUTS *t)
{
    port_t *p = port_of(h);
    if (p == NULL || t == NULL) {
        errno = p ? ERROR_INVALID_PARAMETER : ERROR_INVALID_HANDLE;
        return 0;
    }
    *t = p->timeouts;
    errno = 0;
    return 1;
}

int SetCommTimeouts(void *h, const COMMTIMEOUTS *t)
{
    port_t *p = port_of(h);
    if (p == NULL || t == NULL) {
        errno = p ? ERROR_INVALID_PARAMETER : ERROR_INVALID_HANDLE;
        return 0;
    }
    p->timeouts = *t;
    errno = 0;
    return 1;
}

int GetCommState(void *h, DCB *d)
{
    port_t *p = port_of(h);
    if (p == NULL || d == NULL) {
        errno = p ? ERROR_INVALID_PARAMETER : ERROR_INVALID_HANDLE;
        return 0;
    }
    *d = p->dcb; /* as last set; a pseudo-terminal keeps no byte size or parity of its own */
    errno = 0;
    return 1;
}

int SetCommState(void *h, const DCB *d)
{
    int fd = (int)(intptr_t)h;
    port_t *p = port_of(h);
    speed_t speed = 0;
    size_t i;
    if (p == NULL) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    for (i = 0; d && i < sizeof speeds / sizeof speeds[0]; i++)
        if (speeds[i].rate == d->BaudRate) speed = speeds[i].speed;
    if (d == NULL || speed == 0 || d->ByteSize < 5 || d->ByteSize > 8 || d->Parity > 4 || d->StopBits > 2) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    if (p->tty) {
        struct termios t;
        static const tcflag_t sizes[] = {CS5, CS6, CS7, CS8};
        if (tcgetattr(fd, &t) != 0) {
            errno = win_error(errno);
            return 0;
        }
        cfsetispeed(&t, speed);
        cfsetospeed(&t, speed);
        t.c_cflag &= ~(CSIZE | PARENB | PARODD | CMSPAR | CSTOPB | CRTSCTS);
        t.c_cflag |= sizes[d->ByteSize - 5];
        if (d->Parity) t.c_cflag |= PARENB | (d->Parity == 1 || d->Parity == 3 ? PARODD : 0) | (d->Parity >= 3 ? CMSPAR : 0);
        if (d->StopBits) t.c_cflag |= CSTOPB;
        if ((d->flags & F_OUTX_CTS) || ((d->flags >> RTS_SHIFT) & 3u) == RTS_HANDSHAKE) t.c_cflag |= CRTSCTS;
        t.c_iflag &= ~(IXON | IXOFF);
        if (d->flags & F_OUTX) t.c_iflag |= IXON;
        if (d->flags & F_INX) t.c_iflag |= IXOFF;
        t.c_cc[VSTART] = (cc_t)d->XonChar;
        t.c_cc[VSTOP] = (cc_t)d->XoffChar;
        if (tcsetattr(fd, TCSANOW, &t) != 0) {
            errno = win_error(errno);
            return 0;
        }
    }
    p->dcb = *d;
    p->dcb.DCBlength = sizeof(DCB);
    errno = 0;
    return 1;
}

/* ---- libraries ---- */

void *LoadLibrary(const char *name)
{
    char path[4096], alt[4200];
    char *slash;
    void *h;
    size_t i;
    if (name == NULL || strlen(name) >= sizeof path) {
        errno = ERROR_MOD_NOT_FOUND;
        return NULL;
    }
    for (i = 0; name[i]; i++) path[i] = name[i] == '\\' ? '/' : name[i];
    path[i] = '\0';
    h = dlopen(path, RTLD_NOW);
    if (h == NULL) {
        slash = strrchr(path, '/');
        if (slash) {
            *slash = '\0';
            snprintf(alt, sizeof alt, "%s/lib%s.so", path, slash + 1);
        } else {
            snprintf(alt, sizeof alt, "lib%s.so", path);
        }
        h = dlopen(alt, RTLD_NOW);
    }
    errno = h ? 0 : ERROR_MOD_NOT_FOUND;
    return h;
}

void *GetProcAddress(void *module, const char *name)
{
    void *f = (module && name) ? dlsym(module, name) : NULL;
    errno = f ? 0 : ERROR_PROC_NOT_FOUND;
    return f;
}

int FreeLibrary(void *module)
{
    return module != NULL && dlclose(module) == 0;
}
