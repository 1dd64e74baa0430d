/*
 * Stand-in for the Windows calls Genel.EkranHelper makes (user32 GetDC and ReleaseDC, gdi32
 * GetDeviceCaps), built by stubs/hazirla.sh as libekran.so; Lib.dll.config points the library's
 * user32.dll and gdi32.dll at it. The screen is the X display's default screen (DISPLAY), read
 * through libX11; without a display both sizes are 0.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <stddef.h>

#define DESKTOPVERTRES 117
#define DESKTOPHORZRES 118

static void *x11(const char *ad)
{
    static void *kutuphane;
    if (!kutuphane) kutuphane = dlopen("libX11.so.6", RTLD_LAZY);
    return kutuphane ? dlsym(kutuphane, ad) : NULL;
}

void *GetDC(void *pencere)
{
    static void *ekran;
    void *(*ac)(const char *) = x11("XOpenDisplay");
    (void)pencere;
    if (!ekran && ac) ekran = ac(NULL);
    return ekran;
}

int GetDeviceCaps(void *dc, int indeks)
{
    int (*varsayilan)(void *) = x11("XDefaultScreen");
    int (*en)(void *, int) = x11("XDisplayWidth");
    int (*boy)(void *, int) = x11("XDisplayHeight");
    if (!dc || !varsayilan || !en || !boy) return 0;
    if (indeks == DESKTOPHORZRES) return en(dc, varsayilan(dc));
    if (indeks == DESKTOPVERTRES) return boy(dc, varsayilan(dc));
    return 0;
}

/* The display stays open for the next GetDC, so there is nothing to release. */
int ReleaseDC(void *pencere, void *dc)
{
    (void)pencere;
    (void)dc;
    return 1;
}
