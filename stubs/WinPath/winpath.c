/*
 * Stand-in for Windows path semantics under Mono, loaded with LD_PRELOAD. Mono's System.IO no
 * longer honours MONO_IOMAP for directories, so the library's paths such as
 * C:\VelroZoYedek\2024.01.02_10.00.00 would become one file name with backslashes in it. This
 * turns every backslash in a path handed to the C library into '/', so C:\X\y.txt is the file
 * C:/X/y.txt under the working folder, for files and folders alike.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <dirent.h>
#include <unistd.h>
#include <utime.h>
#include <sys/time.h>

static const char *yol(const char *p, char *tampon)
{
    if (p == NULL || strchr(p, '\\') == NULL || strlen(p) >= 4096) return p;
    size_t i = 0;
    for (; p[i]; i++) tampon[i] = p[i] == '\\' ? '/' : p[i];
    tampon[i] = 0;
    return tampon;
}

#define ASIL(ad) static __typeof__(ad) *asil; if (!asil) asil = dlsym(RTLD_NEXT, #ad)
#define TEK(tip, ad, ...) { char t[4096]; ASIL(ad); return asil(yol(p, t), ##__VA_ARGS__); }

int open(const char *p, int f, ...)
{
    va_list a; va_start(a, f); mode_t m = (f & (O_CREAT | O_TMPFILE)) ? va_arg(a, int) : 0; va_end(a);
    TEK(int, open, f, m)
}
int open64(const char *p, int f, ...)
{
    va_list a; va_start(a, f); mode_t m = (f & (O_CREAT | O_TMPFILE)) ? va_arg(a, int) : 0; va_end(a);
    TEK(int, open64, f, m)
}
FILE *fopen(const char *p, const char *k) TEK(FILE *, fopen, k)
int stat(const char *p, struct stat *s) TEK(int, stat, s)
int lstat(const char *p, struct stat *s) TEK(int, lstat, s)
int access(const char *p, int k) TEK(int, access, k)
int chmod(const char *p, mode_t k) TEK(int, chmod, k)
/* Directory.CreateDirectory makes the missing parents it sees; those behind a backslash are
 * made here. */
int mkdir(const char *p, mode_t k)
{
    char t[4096];
    ASIL(mkdir);
    const char *y = yol(p, t);
    if (y == p) return asil(p, k);
    for (char *c = t + 1; *c; c++)
        if (*c == '/') { *c = 0; asil(t, k); *c = '/'; }
    return asil(t, k);
}
int rmdir(const char *p) TEK(int, rmdir)
int unlink(const char *p) TEK(int, unlink)
DIR *opendir(const char *p) TEK(DIR *, opendir)
ssize_t readlink(const char *p, char *b, size_t n) TEK(ssize_t, readlink, b, n)
char *realpath(const char *p, char *r) TEK(char *, realpath, r)
int utime(const char *p, const struct utimbuf *z) TEK(int, utime, z)
int utimes(const char *p, const struct timeval z[2]) TEK(int, utimes, z)

int rename(const char *p, const char *q)
{
    char t[4096], u[4096];
    ASIL(rename);
    return asil(yol(p, t), yol(q, u));
}
int link(const char *p, const char *q)
{
    char t[4096], u[4096];
    ASIL(link);
    return asil(yol(p, t), yol(q, u));
}
int symlink(const char *p, const char *q)
{
    char t[4096], u[4096];
    ASIL(symlink);
    return asil(yol(p, t), yol(q, u));
}
