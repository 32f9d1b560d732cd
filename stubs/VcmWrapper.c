/*
 * Stand-in for the VCM Manager's VcmWrapper.dll (built as libVcmWrapper.so).
 * GetCommonFolerPath answers the shell folders JudgeMain asks for: the common Music, Pictures and
 * Videos folders under $PUBLIC (default /home/Public) and the user's Videos folder under $HOME,
 * as UTF-16 in the caller's buffer. VcmMgrInitialize reports its three managers as started.
 */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CSIDL_MYVIDEO 0x000e
#define CSIDL_COMMON_MUSIC 0x0035
#define CSIDL_COMMON_PICTURES 0x0036
#define CSIDL_COMMON_VIDEO 0x0037

int GetCommonFolerPath(int i, char *path, int iSize)
{
    const char *base = getenv("PUBLIC");
    const char *name;
    char folder[4096];
    char *in = folder;
    char *out = path;
    size_t inLeft;
    size_t outLeft;
    iconv_t cd;

    if (base == NULL)
    {
        base = "/home/Public";
    }
    switch (i)
    {
    case CSIDL_COMMON_MUSIC:
        name = "Music";
        break;
    case CSIDL_COMMON_PICTURES:
        name = "Pictures";
        break;
    case CSIDL_COMMON_VIDEO:
        name = "Videos";
        break;
    case CSIDL_MYVIDEO:
        base = getenv("HOME");
        name = "Videos";
        break;
    default:
        return 0;
    }
    if (base == NULL || iSize <= 0)
    {
        return 0;
    }
    snprintf(folder, sizeof(folder), "%s/%s", base, name);
    inLeft = strlen(folder);
    /* room for the terminating 16-bit zero */
    outLeft = (size_t)(iSize - 1) * 2;
    cd = iconv_open("UTF-16LE", "UTF-8");
    if (cd == (iconv_t)-1)
    {
        return 0;
    }
    if (iconv(cd, &in, &inLeft, &out, &outLeft) == (size_t)-1)
    {
        iconv_close(cd);
        return 0;
    }
    iconv_close(cd);
    out[0] = 0;
    out[1] = 0;
    return 1;
}

int VcmMgrInitialize(int *IAzMgrInited, int *INSMgrInited, int *IAsyncInited)
{
    *IAzMgrInited = 1;
    *INSMgrInited = 1;
    *IAsyncInited = 1;
    return 1;
}

void VcmMgrRelease(void)
{
}
