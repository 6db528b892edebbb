/*
 * Stand-in for the hand-held's OS calls: the functions the program P/Invokes from coredll.dll
 * (CoreDll.dll) and aygshell.dll on Windows CE, for Mono on 64-bit Linux, where the DllImports are
 * mapped to this library (libcoredll.so) by <dllmap> entries in StockTaker.exe.config.
 * Mono marshals the C# declarations as: string -> UTF-8 char* (a copy, not handed back),
 * StringBuilder -> char* buffer (handed back), byte[] -> pointer to the bytes, IntPtr -> pointer,
 * int and enum -> int, bool -> 4-byte int.
 * Each call does its plain work on a PC:
 * - SystemParametersInfo(SPI_GETOEMINFO) answers the device's OEM text from the environment
 *   variable STOCKTAKER_OEMINFO (unset or empty: a PC with no scanner).
 * - SHCreateShortcut writes the shortcut file ("NN#target", NN the target's length, as CE does) at
 *   the CE path it is given with its backslashes turned into slashes, as MONO_IOMAP=all maps the
 *   program's own file calls, so "\Windows\StartUp\StockTaker.lnk" is /Windows/StartUp/StockTaker.lnk
 *   where File.Exists and File.Delete later find it.
 * - SHGetSpecialFolderPath answers the CE folder of a CSIDL (e.g. "\Windows\StartUp").
 * - GetModuleFileName gives the path of the program Mono runs (its .exe), not mono's own.
 * - The soft input panel, full screen, done button, window moves, hot keys and run-at-event
 *   registrations have nothing to act on here and report success; FindWindow finds no window (the
 *   windows are Mono's, which this library cannot see, and a PC has no SIP button).
 * - The GDI calls of PictureBoxEx keep real DCs and DIB sections in memory; there are no screen
 *   pixels here to copy, so BitBlt copies nothing and fails.
 */
#include <errno.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

#define TRUE 1
#define FALSE 0
#define SPI_GETOEMINFO 258

/* CE paths (backslashes) to the paths MONO_IOMAP=all uses for them. */
static void map_path(const char *ce, char *out, size_t size)
{
    size_t i;
    for (i = 0; ce[i] != '\0' && i + 1 < size; i++)
        out[i] = ce[i] == '\\' ? '/' : ce[i];
    out[i] = '\0';
}

/* Creates the folder and those above it that are missing. */
static int make_dirs(const char *dir)
{
    char path[PATH_MAX];
    char *p;

    snprintf(path, sizeof(path), "%s", dir);
    for (p = path + 1; *p != '\0'; p++) {
        if (*p == '/') {
            *p = '\0';
            if (mkdir(path, 0755) != 0 && errno != EEXIST)
                return FALSE;
            *p = '/';
        }
    }
    return mkdir(path, 0755) == 0 || errno == EEXIST;
}

int SystemParametersInfo(int uiAction, int uiParam, char *pvParam, int fWinIni)
{
    const char *oem;
    size_t len;

    if (uiAction != SPI_GETOEMINFO || pvParam == NULL || uiParam <= 0)
        return FALSE;

    oem = getenv("STOCKTAKER_OEMINFO");
    if (oem == NULL)
        oem = "";
    len = strlen(oem);
    if (len > (size_t)uiParam - 1) {
        len = (size_t)uiParam - 1;
        /* do not cut a UTF-8 character in two */
        while (len > 0 && ((unsigned char)oem[len] & 0xC0) == 0x80)
            len--;
    }
    memcpy(pvParam, oem, len);
    pvParam[len] = '\0';
    return TRUE;
}

int SHCreateShortcut(const char *szShortPath, const char *szAppPath)
{
    char path[PATH_MAX];
    char *slash;
    FILE *file;
    int ok;

    if (szShortPath == NULL || szAppPath == NULL)
        return FALSE;

    map_path(szShortPath, path, sizeof(path));
    slash = strrchr(path, '/');
    if (slash != NULL && slash != path) {
        *slash = '\0';
        ok = make_dirs(path);
        *slash = '/';
        if (!ok)
            return FALSE;
    }

    file = fopen(path, "w");
    if (file == NULL)
        return FALSE;
    ok = fprintf(file, "%d#%s", (int)strlen(szAppPath), szAppPath) > 0;
    return fclose(file) == 0 && ok;
}

int SHGetSpecialFolderPath(int hwndOwner, char *szPath, int folderType, int fCreate)
{
    const char *folder;
    char path[PATH_MAX];

    switch (folderType) {
    case 0x0000: folder = "\\Windows\\Desktop"; break;              /* CSIDL_DESKTOP */
    case 0x0002: folder = "\\Windows\\Start Menu\\Programs"; break; /* CSIDL_PROGRAMS */
    case 0x0005: folder = "\\My Documents"; break;                  /* CSIDL_PERSONAL */
    case 0x0006:                                                    /* CSIDL_FAVORITES_GRYPHON */
    case 0x0016: folder = "\\Windows\\Favorites"; break;            /* CSIDL_FAVORITES */
    case 0x0007: folder = "\\Windows\\StartUp"; break;              /* CSIDL_STARTUP */
    case 0x000b: folder = "\\Windows\\Start Menu"; break;           /* CSIDL_STARTMENU */
    case 0x0014: folder = "\\Windows\\Fonts"; break;                /* CSIDL_FONTS */
    default: return FALSE;
    }

    /* The buffer Mono passes is a copy of the caller's string: write no further than it reaches. */
    if (szPath == NULL || strlen(szPath) < strlen(folder))
        return FALSE;
    strcpy(szPath, folder);

    if (fCreate) {
        map_path(folder, path, sizeof(path));
        if (!make_dirs(path))
            return FALSE;
    }
    return TRUE;
}

int GetModuleFileName(void *hModule, char *moduleName, int cch)
{
    char args[8192];
    char path[PATH_MAX];
    size_t n, i, len;
    FILE *file;

    if (moduleName == NULL || cch <= 0)
        return 0;

    /* The program is the first argument to mono that names an .exe. */
    path[0] = '\0';
    file = fopen("/proc/self/cmdline", "rb");
    if (file != NULL) {
        n = fread(args, 1, sizeof(args) - 1, file);
        fclose(file);
        args[n] = '\0';
        for (i = 0; i < n; i += strlen(args + i) + 1) {
            len = strlen(args + i);
            if (len > 4 && strcasecmp(args + i + len - 4, ".exe") == 0) {
                if (realpath(args + i, path) == NULL)
                    snprintf(path, sizeof(path), "%s", args + i);
                break;
            }
        }
    }
    if (path[0] == '\0') {
        ssize_t r = readlink("/proc/self/exe", path, sizeof(path) - 1);
        if (r < 0)
            return 0;
        path[r] = '\0';
    }

    len = strlen(path);
    if (len > (size_t)cch - 1)
        len = (size_t)cch - 1;
    memcpy(moduleName, path, len);
    moduleName[len] = '\0';
    return (int)len;
}

int CeRunAppAtEvent(const char *szAppPath, int eventId)
{
    return TRUE;
}

int SipShowIM(int dwFlag)
{
    return TRUE;
}

int SHFullScreen(void *hWnd, int dwState)
{
    return TRUE;
}

int SHDoneButton(void *hWnd, int dwState)
{
    return TRUE;
}

void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
    return NULL;
}

int MoveWindow(void *hWnd, int x, int y, int width, int height)
{
    return TRUE;
}

int RegisterHotKey(void *hWnd, int id, int modifiers, int key)
{
    return TRUE;
}

int UnregisterFunc1(int modifiers, int keyID)
{
    return TRUE;
}

/* GDI: device contexts and DIB sections held in memory. */
enum gdi_kind { GDI_WINDOW_DC, GDI_MEMORY_DC, GDI_BITMAP };

struct gdi_object {
    enum gdi_kind kind;
    struct gdi_object *selected; /* a DC's bitmap */
    void *bits;                  /* a bitmap's pixels */
};

static struct gdi_object *gdi_new(enum gdi_kind kind)
{
    struct gdi_object *object = calloc(1, sizeof(struct gdi_object));
    if (object != NULL)
        object->kind = kind;
    return object;
}

void *GetDC(void *hWnd)
{
    return gdi_new(GDI_WINDOW_DC);
}

void *CreateCompatibleDC(void *hdc)
{
    return gdi_new(GDI_MEMORY_DC);
}

void *CreateDIBSection(void *hdc, const unsigned char *hdr, unsigned int colors, void **pBits,
                       void *hFile, unsigned int offset)
{
    int width, height;
    short bitCount;
    size_t stride, size;
    struct gdi_object *bitmap;

    if (hdr == NULL || pBits == NULL)
        return NULL;
    memcpy(&width, hdr + 4, 4);   /* BITMAPINFOHEADER: biWidth */
    memcpy(&height, hdr + 8, 4);  /* biHeight */
    memcpy(&bitCount, hdr + 14, 2); /* biBitCount */
    if (width <= 0 || height == 0 || bitCount <= 0)
        return NULL;

    stride = (((size_t)width * bitCount + 31) / 32) * 4;
    size = stride * (size_t)(height < 0 ? -height : height);
    /* whole pages, as the section's memory is on the device */
    size = (size + 4095) / 4096 * 4096;

    bitmap = gdi_new(GDI_BITMAP);
    if (bitmap == NULL)
        return NULL;
    bitmap->bits = calloc(1, size);
    if (bitmap->bits == NULL) {
        free(bitmap);
        return NULL;
    }
    *pBits = bitmap->bits;
    return bitmap;
}

void *SelectObject(void *hDC, void *hObject)
{
    struct gdi_object *dc = hDC;
    struct gdi_object *previous;

    if (dc == NULL || dc->kind == GDI_BITMAP)
        return NULL;
    previous = dc->selected;
    dc->selected = hObject;
    return previous;
}

int BitBlt(void *hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, void *hdcSrc,
           int nXSrc, int nYSrc, unsigned int dwRop)
{
    /* No screen pixels here: Mono draws the windows. */
    return FALSE;
}

void *DeleteObject(void *hObject)
{
    struct gdi_object *object = hObject;

    if (object == NULL)
        return NULL;
    free(object->bits);
    free(object);
    return (void *)1;
}

int DeleteDC(void *hdc)
{
    return DeleteObject(hdc) != NULL;
}

int ReleaseDC(void *hWnd, void *hDC)
{
    return DeleteObject(hDC) != NULL;
}
