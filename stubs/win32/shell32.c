/*
 * Stand-in for shell32.dll (Windows), built as libshell32.dll.so; dllmap.config points Mono's
 * shell32.dll imports here. ShellExecute starts the program or file it names: a .exe is run
 * with mono, any other executable file is run, any other file is opened with xdg-open. The
 * parameters are split at blanks (double quotes group). Returns a value above 32 when it
 * started, ERROR_FILE_NOT_FOUND (2) when the file is missing, as Windows does.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/wait.h>
#include <unistd.h>

#define SE_ERR_FNF 2
#define SE_ERR_ACCESSDENIED 5
#define SE_ERR_NOASSOC 31

static int in_path(const char *name)
{
    char buf[4096], *dir, *save = NULL;
    snprintf(buf, sizeof buf, "%s", getenv("PATH") ? getenv("PATH") : "/usr/bin:/bin");
    for (dir = strtok_r(buf, ":", &save); dir; dir = strtok_r(NULL, ":", &save)) {
        char full[4200];
        snprintf(full, sizeof full, "%s/%s", dir, name);
        if (access(full, X_OK) == 0) return 1;
    }
    return 0;
}

static void to_unix(char *s)
{
    for (; *s; s++)
        if (*s == '\\') *s = '/';
}

void *ShellExecute(void *hwnd, const char *operation, const char *file, const char *parameters,
                   const char *directory, int show)
{
    char path[4096], params[4096], dir[4096], *argv[64], *p;
    int argc = 0, quoted;
    size_t len;
    pid_t pid;
    (void)hwnd; (void)operation; (void)show;
    if (file == NULL || *file == '\0' || strlen(file) >= sizeof path) return (void *)(intptr_t)SE_ERR_FNF;
    snprintf(path, sizeof path, "%s", file);
    if (access(path, F_OK) != 0) to_unix(path);
    if (access(path, F_OK) != 0) return (void *)(intptr_t)SE_ERR_FNF;
    len = strlen(path);
    if (len > 4 && strcasecmp(path + len - 4, ".exe") == 0) argv[argc++] = "mono";
    else if (access(path, X_OK) != 0) argv[argc++] = "xdg-open";
    if (argc > 0 && !in_path(argv[0])) return (void *)(intptr_t)SE_ERR_NOASSOC;
    argv[argc++] = path;
    snprintf(params, sizeof params, "%s", parameters ? parameters : "");
    for (p = params; *p && argc < 63;) {
        while (*p == ' ') p++;
        if (!*p) break;
        quoted = *p == '"';
        if (quoted) p++;
        argv[argc++] = p;
        while (*p && (quoted ? *p != '"' : *p != ' ')) p++;
        if (*p) *p++ = '\0';
    }
    argv[argc] = NULL;
    snprintf(dir, sizeof dir, "%s", directory ? directory : "");
    to_unix(dir);
    pid = fork();
    if (pid < 0) return (void *)(intptr_t)SE_ERR_ACCESSDENIED;
    if (pid == 0) {
        /* The program runs on by itself: the middle process ends at once and is reaped below. */
        if (fork() != 0) _exit(0);
        setsid();
        if (dir[0]) (void)chdir(dir);
        execvp(argv[0], argv);
        _exit(127);
    }
    waitpid(pid, NULL, 0);
    return (void *)(intptr_t)42;
}
