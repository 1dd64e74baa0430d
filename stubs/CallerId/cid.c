/*
 * Stand-in for the caller-ID device library (cidshow_x64/cid.dll), built by stubs/hazirla.sh as
 * an ELF library under that name. SetEvents keeps the two callbacks and starts a thread that
 * watches a named pipe (CIDSHOW_FIFO, or cid.fifo in the working folder): each line written to it
 * is a ringing number, handed to the caller callback as the BSTR strings the delegate declares
 * (device serial, line, number, date and time, other).
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef uint16_t *BSTR;
typedef void (*Arayan)(BSTR seri, BSTR hat, BSTR numara, BSTR zaman, BSTR diger);
typedef void (*Sinyal)(BSTR model, BSTR seri, int s1, int s2, int s3, int s4);

static Arayan arayan;
static Sinyal sinyal;
static int basladi;

/* A BSTR: the byte length, then UTF-16 characters and a terminating zero. Only ASCII is sent. */
static BSTR bstr(const char *s)
{
    uint32_t n = (uint32_t)strlen(s);
    uint32_t *b = malloc(4 + 2 * n + 2);
    b[0] = 2 * n;
    uint16_t *c = (uint16_t *)(b + 1);
    for (uint32_t i = 0; i < n; i++) c[i] = (unsigned char)s[i];
    c[n] = 0;
    return c;
}

static void bstr_birak(BSTR b)
{
    free((uint32_t *)b - 1);
}

static void *izle(void *yol)
{
    char satir[256];
    for (;;) {
        FILE *f = fopen((const char *)yol, "r");
        if (f == NULL) return NULL;
        while (fgets(satir, sizeof satir, f) != NULL) {
            satir[strcspn(satir, "\r\n")] = 0;
            if (satir[0] == 0 || arayan == NULL) continue;
            char zaman[32];
            time_t t = time(NULL);
            strftime(zaman, sizeof zaman, "%d.%m.%Y %H:%M:%S", localtime(&t));
            BSTR a = bstr("CID-STANDIN"), b = bstr("1"), c = bstr(satir), d = bstr(zaman), e = bstr("");
            arayan(a, b, c, d, e);
            bstr_birak(a); bstr_birak(b); bstr_birak(c); bstr_birak(d); bstr_birak(e);
        }
        fclose(f);
    }
}

void SetEvents(Arayan c, Sinyal s)
{
    arayan = c;
    sinyal = s;
    if (basladi) return;
    basladi = 1;
    const char *yol = getenv("CIDSHOW_FIFO");
    if (yol == NULL) yol = "cid.fifo";
    struct stat bilgi;
    if (stat(yol, &bilgi) == 0 && !S_ISFIFO(bilgi.st_mode)) unlink(yol);
    mkfifo(yol, 0600);
    pthread_t t;
    pthread_create(&t, NULL, izle, (void *)yol);
    pthread_detach(t);
}
