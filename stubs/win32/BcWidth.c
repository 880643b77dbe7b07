/*
 * Stand-in for BcWidth.dll, the printer maker's barcode width library, built as libBcWidth.dll.so
 * beside DALRATIX.dll; the kernel32 stand-in's LoadLibrary finds it for "dir\BcWidth.dll".
 * getBarCodeWidth returns the width in dots of the bars the printer prints for GS k m (type is
 * m - 65: UPC-A, UPC-E, JAN13, JAN8, CODE39, ITF, CODABAR, CODE93, CODE128) with module width
 * elemWidth, counted from each symbology's structure; -1 for data the symbology can't hold.
 * Wide elements (CODE39, ITF, CODABAR) are 2.5 narrow ones, rounded up. The HRI text and
 * funcMode change nothing here.
 */
#include <string.h>

static int digits(const unsigned char *s, int n)
{
    int i;
    for (i = 0; i < n; i++)
        if (s[i] < '0' || s[i] > '9') return 0;
    return n > 0;
}

int getBarCodeWidth(const unsigned char *text, int length, int type, int elemWidth, int hriMode, int hriFont, int funcMode)
{
    int n = elemWidth, w = (5 * elemWidth + 1) / 2, i, k = 0, wide, setC = 0;
    const char *bar;
    (void)hriMode; (void)hriFont; (void)funcMode;
    if (text == NULL || length <= 0 || n <= 0) return -1;
    switch (type) {
    case 0: /* UPC-A: guards 3 + 5 + 3, 12 digits of 7 modules */
        return digits(text, length) && (length == 11 || length == 12) ? 95 * n : -1;
    case 1: /* UPC-E: guards 3 + 6, 6 digits of 7 modules */
        return digits(text, length) && ((length >= 6 && length <= 8) || length == 11 || length == 12) ? 51 * n : -1;
    case 2: /* JAN13 */
        return digits(text, length) && (length == 12 || length == 13) ? 95 * n : -1;
    case 3: /* JAN8: guards 3 + 5 + 3, 8 digits of 7 modules */
        return digits(text, length) && (length == 7 || length == 8) ? 67 * n : -1;
    case 4: /* CODE39: 6 narrow and 3 wide a character, a narrow gap between; the printer adds the '*' */
        for (i = 0; i < length; i++)
            if (!strchr("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./", text[i]) || text[i] == '\0') return -1;
        k = length - (text[0] == '*') - (length > 1 && text[length - 1] == '*') + 2;
        return k * (6 * n + 3 * w) + (k - 1) * n;
    case 5: /* ITF: start 4 narrow, a pair of digits 6 narrow and 4 wide, stop wide and 2 narrow */
        return digits(text, length) && length % 2 == 0 ? 4 * n + length / 2 * (6 * n + 4 * w) + w + 2 * n : -1;
    case 6: /* CODABAR: start and stop A-D; 7 elements a character, a narrow gap between */
        if (length < 2 || !strchr("ABCDabcd", text[0]) || !strchr("ABCDabcd", text[length - 1])
            || text[0] == '\0' || text[length - 1] == '\0') return -1;
        for (i = 0; i < length; i++) {
            if (text[i] == '\0' || !(bar = strchr("0123456789-$:/.+ABCDabcd", text[i]))) return -1;
            wide = strchr("0123456789-$", *bar) ? 2 : 3;
            k += (7 - wide) * n + wide * w;
        }
        return k + (length - 1) * n;
    case 7: /* CODE93: 9 modules a character, 2 for one outside the 47; start, 2 checks, stop + bar */
        for (i = 0; i < length; i++) {
            if (text[i] > 127) return -1;
            k += (text[i] != '\0' && strchr("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ -.$/+%", text[i])) ? 1 : 2;
        }
        return ((k + 4) * 9 + 1) * n;
    case 8: /* CODE128: "{A", "{B" or "{C" first; 11 modules a character and the check, stop 13 */
        if (length < 2 || text[0] != '{' || !strchr("ABC", text[1]) || text[1] == '\0') return -1;
        for (i = 0; i < length; k++) {
            if (text[i] == '{') {
                if (i + 1 >= length || text[i + 1] == '\0' || !strchr("ABC1234S{", text[i + 1])) return -1;
                if (strchr("ABC", text[i + 1])) setC = text[i + 1] == 'C';
                i += 2;
            } else if (setC) {
                if (i + 1 >= length || !digits(text + i, 2)) return -1;
                i += 2;
            } else {
                i++;
            }
        }
        return ((k + 1) * 11 + 13) * n;
    }
    return -1;
}
