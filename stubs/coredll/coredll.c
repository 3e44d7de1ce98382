/* Stand-in for coredll.dll, the Windows CE system library, built as libcoredll.so for Mono.
 * It exports only the functions the library calls; there is no GDI behind a Mono HDC, so the
 * blits draw nothing. */
#include <string.h>
#include <unistd.h>

#define SND_MEMORY   0x00000004
#define SND_FILENAME 0x00020000

typedef struct
{
    unsigned char BlendOp;
    unsigned char BlendFlags;
    unsigned char SourceConstantAlpha;
    unsigned char AlphaFormat;
} BLENDFUNCTION;

void *SetCursor(void *cursor)
{
    return 0;
}

int GetLastError(void)
{
    return 0;
}

int GetDeviceCaps(void *hdc, int index)
{
    return 0;
}

int AlphaBlend(void *hdcDest, int xDest, int yDest, int cxDest, int cyDest,
               void *hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BLENDFUNCTION blend)
{
    return 1;
}

int BitBlt(void *hdcDest, int x, int y, int cx, int cy, void *hdcSrc, int x1, int y1,
           unsigned int rop)
{
    return 1;
}

int CreateDC(const void *driver, void *device, void *output, void *initData)
{
    return 1;
}

int DeleteDC(int hdc)
{
    return 1;
}

int PlaySound(const void *sound, void *module, int flags)
{
    if (sound == 0)
        return 0;
    if (flags & SND_FILENAME)
        return access((const char *)sound, R_OK) == 0;
    if (flags & SND_MEMORY)
        return memcmp(sound, "RIFF", 4) == 0;
    return 0;
}
