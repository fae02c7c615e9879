/*
 * Stand-in printer: a plain replacement for the TP label printer and its USB driver library
 * (UsbCtrl.dll, HidUsbCtrl.dll), so that the program's USB layer (PrintSetup.UsbCtrlFunc)
 * runs without the device. It is not the printer's firmware nor the vendor's driver.
 *
 * One device is listed, "Vellevia TP80", on the path STANDIN_PATH; no HID printer is listed.
 * Vendor requests are answered from the stand-in's own state, which is cover closed,
 * material in, idle, unless the environment variable SP_PRINTER_STATE names other states
 * (comma separated: cover-open, no-material, label-end, ribbon-end, busy). It is read at
 * every request, so a run may change it between requests.
 *
 * Reply to every request, 8 bytes: 0-1 system state (bit 1 material in, 3 cover open,
 * 6 printing, 13 head busy), 2-3 material state (bit 2 label end, 3 label read error,
 * 7 material checked ok, 8 ribbon end, 9 ribbon read error), low byte first; then
 *   0x12 system information: 4 width index, 5 cut mode, 6 ribbon (1 = present), 7 version
 *   0x13 status: 4-5 sum of the page data received (high byte first), 6-7 pages printed
 *   0x18 width index (high byte of wValue) and cut mode (low byte): 4, 6, 7 the resolution
 *        in tenths of a dot per mm for the tube, label and fixed-width materials
 *   0x19 ribbon check: 6 ribbon (1 = present)
 *   0x21 version: 7 version
 *   0x15 page length: wValue columns of 12 bytes (96 dots) follow as data
 *   0x14 page register: wValue = the two bytes of PAGE_REG_BITS; bit 2 of the low byte
 *        (page end) prints the page received
 *   0x16 cancel: drops the page being received
 * Data (WriteData) comes in frames of 512 bytes: frame number (2 bytes, low first), data
 * length (2 bytes, low first), 508 bytes of column data.
 *
 * FormatMessage (kernel32) gives the text of the Win32 error codes this stand-in leaves.
 *
 * Each printed page is written to $SP_PRINTER_OUT/page_NNNN.pbm (binary PBM: width = the
 * columns along the tape, height 96 = the dots across it, dot 0 at the top), with the page
 * register in a comment. Without SP_PRINTER_OUT the pages are received and dropped.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define STANDIN_PATH "\\\\?\\usb#vid_0000&pid_0080#standin#{a5dcbf10-6530-11d2-901f-00c04fb951ed}"
#define STANDIN_NAME "Vellevia TP80"
#define STANDIN_DEVID 1
#define HANDLE_BASE ((intptr_t)0x7100)
#define COLUMN_BYTES 12
#define FRAME_SIZE 512
#define FRAME_HEADER 4

/* Win32 error codes left in errno for GetLastWin32Error. */
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_GEN_FAILURE 31
#define ERROR_INVALID_PARAMETER 87

typedef void (*EnumDevCallBack)(const char *devPath);

static int g_nOpen = 0;            /* handles open */
static int g_nWidthIndex = 0;      /* set by 0x18 */
static int g_nCutMode = 0;
static int g_bPrinting = 0;
static unsigned char *g_pPage = NULL;
static int g_nColumns = 0;
static uint16_t g_nCheckSum = 0;
static unsigned g_nPagesPrinted = 0;

static int has_state(const char *name)
{
    const char *s = getenv("SP_PRINTER_STATE");
    size_t n = strlen(name);
    while (s && *s) {
        while (*s == ',' || *s == ' ')
            s++;
        if (strncmp(s, name, n) == 0 && (s[n] == 0 || s[n] == ',' || s[n] == ' '))
            return 1;
        s = strchr(s, ',');
    }
    return 0;
}

static int valid_handle(intptr_t h)
{
    return g_nOpen > 0 && h >= HANDLE_BASE && h < HANDLE_BASE + 256;
}

static void fill_state(unsigned char *a)
{
    unsigned sys = 0, mat = 0;
    int matIn = !has_state("no-material");
    if (matIn)
        sys |= 0x0002;
    if (has_state("cover-open"))
        sys |= 0x0008;
    if (g_bPrinting)
        sys |= 0x0040;
    if (has_state("busy"))
        sys |= 0x2000;
    if (has_state("label-end"))
        mat |= 0x0004;
    if (has_state("ribbon-end"))
        mat |= 0x0100;
    /* The material is checked once a width is set; it fits any of the ten widths. */
    if (matIn && g_nWidthIndex >= 1 && g_nWidthIndex <= 10)
        mat |= 0x0080;
    a[0] = sys & 0xFF;
    a[1] = sys >> 8;
    a[2] = mat & 0xFF;
    a[3] = mat >> 8;
}

static void write_page(unsigned regLow, unsigned regHigh)
{
    const char *dir = getenv("SP_PRINTER_OUT");
    char path[4096];
    FILE *f;
    int rowBytes = (g_nColumns + 7) / 8;
    unsigned char *row;
    int x, y;

    g_nPagesPrinted++;
    if (!dir || !*dir)
        return;
    snprintf(path, sizeof path, "%s/page_%04u.pbm", dir, g_nPagesPrinted);
    f = fopen(path, "wb");
    if (!f)
        return;
    fprintf(f, "P4\n# register %02x %02x width %d cut %d\n%d %d\n",
            regLow, regHigh, g_nWidthIndex, g_nCutMode, g_nColumns, COLUMN_BYTES * 8);
    row = calloc(rowBytes ? rowBytes : 1, 1);
    for (y = 0; y < COLUMN_BYTES * 8; y++) {
        memset(row, 0, rowBytes);
        for (x = 0; x < g_nColumns; x++) {
            unsigned char b = g_pPage[x * COLUMN_BYTES + y / 8];
            if (b & (0x80 >> (y % 8)))
                row[x / 8] |= 0x80 >> (x % 8);
        }
        fwrite(row, 1, rowBytes, f);
    }
    free(row);
    fclose(f);
}

int EnumrateTpDevs(EnumDevCallBack callBack)
{
    if (callBack)
        callBack(STANDIN_PATH);
    return 1;
}

int GetDevDesc(const char *devPath, char *devName, int nSize, int *devID)
{
    if (!devPath || strcmp(devPath, STANDIN_PATH) != 0 || !devName || nSize <= 0)
        return 0;
    snprintf(devName, nSize, "%s", STANDIN_NAME);
    if (devID)
        *devID = STANDIN_DEVID;
    return 1;
}

int GetFirstDevPath(char *devPath, int nSize)
{
    if (devPath && nSize > 0)
        devPath[0] = 0;
    return 0;
}

intptr_t OpenByPath(const char *devPath)
{
    if (!devPath || strcmp(devPath, STANDIN_PATH) != 0) {
        errno = ERROR_FILE_NOT_FOUND;
        return -1;
    }
    g_nOpen++;
    return HANDLE_BASE + g_nOpen;
}

int CloseDevice(intptr_t h)
{
    if (!valid_handle(h))
        return 0;
    g_nOpen--;
    return 1;
}

int ResetDev(int devID)
{
    if (devID != STANDIN_DEVID) {
        errno = ERROR_FILE_NOT_FOUND;
        return 0;
    }
    return 1;
}

int ResetPort(intptr_t h)
{
    if (!valid_handle(h)) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    return 1;
}

int VendorReq(intptr_t h, unsigned char wIndex, unsigned short wValue, unsigned char *answer, int nTimeout)
{
    (void)nTimeout;
    if (!valid_handle(h)) {
        errno = ERROR_INVALID_HANDLE;
        return -1;
    }
    if (!answer) {
        errno = ERROR_INVALID_PARAMETER;
        return -1;
    }
    memset(answer, 0, 8);
    switch (wIndex) {
    case 0x12:
        answer[4] = (unsigned char)g_nWidthIndex;
        answer[5] = (unsigned char)g_nCutMode;
        answer[6] = has_state("ribbon-end") ? 3 : 1;
        answer[7] = 0x12;
        break;
    case 0x13:
        answer[4] = g_nCheckSum >> 8;
        answer[5] = g_nCheckSum & 0xFF;
        answer[6] = g_nPagesPrinted & 0xFF;
        answer[7] = (g_nPagesPrinted >> 8) & 0xFF;
        break;
    case 0x18:
        g_nWidthIndex = wValue >> 8;
        g_nCutMode = wValue & 0xFF;
        answer[4] = 80;
        answer[6] = 80;
        answer[7] = 80;
        break;
    case 0x19:
        answer[6] = has_state("ribbon-end") ? 3 : 1;
        break;
    case 0x21:
        answer[7] = 0x12;
        break;
    case 0x15:
        if (wValue == 0) {
            errno = ERROR_INVALID_PARAMETER;
            return -1;
        }
        free(g_pPage);
        g_pPage = calloc((size_t)wValue * COLUMN_BYTES, 1);
        g_nColumns = wValue;
        g_nCheckSum = 0;
        g_bPrinting = 1;
        break;
    case 0x14:
        if ((wValue & 0x04) && g_pPage) {
            write_page(wValue & 0xFF, wValue >> 8);
            free(g_pPage);
            g_pPage = NULL;
            g_nColumns = 0;
        }
        if (wValue & 0x08)
            g_bPrinting = 0;
        break;
    case 0x16:
        free(g_pPage);
        g_pPage = NULL;
        g_nColumns = 0;
        g_bPrinting = 0;
        break;
    default:
        errno = ERROR_GEN_FAILURE;
        return -1;
    }
    fill_state(answer);
    return 8;
}

int WriteData(intptr_t h, const unsigned char *data, int nLength, int nTimeout)
{
    int done = 0;
    (void)nTimeout;
    if (!valid_handle(h)) {
        errno = ERROR_INVALID_HANDLE;
        return -1;
    }
    if (!g_pPage || !data || nLength % FRAME_SIZE != 0) {
        errno = ERROR_GEN_FAILURE;
        return -1;
    }
    for (; done < nLength; done += FRAME_SIZE) {
        const unsigned char *fr = data + done;
        int nFrame = fr[0] | (fr[1] << 8);
        int nData = fr[2] | (fr[3] << 8);
        long at = (long)nFrame * (FRAME_SIZE - FRAME_HEADER);
        int i;
        if (nData > FRAME_SIZE - FRAME_HEADER || at + nData > (long)g_nColumns * COLUMN_BYTES) {
            errno = ERROR_GEN_FAILURE;
            return -1;
        }
        memcpy(g_pPage + at, fr + FRAME_HEADER, nData);
        for (i = 0; i < nData; i++)
            g_nCheckSum += fr[FRAME_HEADER + i];
    }
    return done;
}

/* kernel32 FormatMessage for the codes above; FORMAT_MESSAGE_ALLOCATE_BUFFER (0x100) hands
 * back a buffer the caller frees, otherwise the text goes into nSize bytes at *lpBuffer. */
int FormatMessage(int dwFlags, void *lpSource, int dwMessageId, int dwLanguageId, char **lpBuffer, int nSize, void *args)
{
    const char *text;
    size_t n;
    (void)lpSource;
    (void)dwLanguageId;
    (void)args;
    switch (dwMessageId) {
    case 0: text = "The operation completed successfully."; break;
    case ERROR_FILE_NOT_FOUND: text = "The system cannot find the file specified."; break;
    case ERROR_INVALID_HANDLE: text = "The handle is invalid."; break;
    case ERROR_GEN_FAILURE: text = "A device attached to the system is not functioning."; break;
    case ERROR_INVALID_PARAMETER: text = "The parameter is incorrect."; break;
    default: return 0;
    }
    n = strlen(text);
    if (!lpBuffer)
        return 0;
    if (dwFlags & 0x100) {
        char *p = malloc(n + 1);
        if (!p)
            return 0;
        memcpy(p, text, n + 1);
        *lpBuffer = p;
    } else {
        if (nSize <= 0 || (size_t)nSize <= n)
            return 0;
        memcpy((char *)lpBuffer, text, n + 1);
    }
    return (int)n;
}
