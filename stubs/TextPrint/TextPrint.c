/* Stand-in for TextPrint.dll, the dot-matrix printer library that PrintApi (both Dratelor.ThreeApp.Common and
 * Dratelor.ThreeApp.Common.Print) calls; built with cc as libTextPrint.so and mapped for Mono by a dllmap.
 * There is no printer here: PrintFile "prints" to TextPrint.out in the printed file's folder, a line with the
 * page sizes it was given and then the file's text. The seven entry points are those PrintApi declares. */
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define DPI 180 /* a dot-matrix printer's usual resolution */

int GetDPI_X(void) { return DPI; }
int GetDPI_Y(void) { return DPI; }
int GetPageMargin_X(void) { return 0; }
int GetPageMargin_Y(void) { return 0; }
/* centimetres to printer dots and back */
int CmToPx(int cm) { return (int)(cm * DPI / 2.54 + 0.5); }
int PxToCm(int px) { return (int)(px * 2.54 / DPI + 0.5); }

/* UTF-16 (PrintApi passes the name as CharSet.Unicode) to UTF-8 */
static char *utf8(const uint16_t *w)
{
    size_t n = 0, i = 0;
    while (w[n]) n++;
    char *s = malloc(n * 4 + 1), *p = s;
    for (; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return s;
}

void PrintFile(const uint16_t *FileName, int PageWidth, int MaxHeight, int MinHeight)
{
    char *name = utf8(FileName);
    FILE *in = fopen(name, "rb");
    if (in) {
        char *slash = strrchr(name, '/');
        const char *dir = slash ? (*slash = 0, name) : ".";
        char *out_name = malloc(strlen(dir) + 16);
        sprintf(out_name, "%s/TextPrint.out", dir);
        FILE *out = fopen(out_name, "wb");
        if (out) {
            char buf[4096];
            size_t n;
            fprintf(out, "PrintFile %d %d %d\r\n", PageWidth, MaxHeight, MinHeight);
            while ((n = fread(buf, 1, sizeof buf, in)) > 0)
                fwrite(buf, 1, n, out);
            fclose(out);
        }
        free(out_name);
        fclose(in);
    }
    free(name);
}
