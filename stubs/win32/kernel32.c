/*
 * Stand-in for the Windows kernel32 calls on Linux under Mono: the profile (ini file) calls
 * GetPrivateProfileStringW and WritePrivateProfileStringW, written from the project's callers
 * (008 ClientSettings), and the module calls LoadLibraryExW and GetModuleHandleW that 012 (Ctep) makes to load
 * its native bridge, handed to the system loader. Strings arrive as UTF-16 (CharSet.Unicode); the file is kept as UTF-8 text
 * with [section] headers and key=value lines. Built by stubs/win32/win32.targets into
 * libkernel32stub.so and mapped with <dllmap dll="kernel32"> in the calling assembly's .dll.config.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;

/* ---- UTF-16 <-> UTF-8 ---- */

static size_t u16len(const wchar16 *s)
{
    size_t n = 0;
    while (s[n]) n++;
    return n;
}

static char *to_utf8(const wchar16 *s)
{
    if (!s) return NULL;
    size_t n = u16len(s);
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* Appends the UTF-8 text s[0..len) to the UTF-16 output, stopping at cap units. */
static size_t put_utf16(const char *s, size_t len, wchar16 *out, size_t pos, size_t cap)
{
    const unsigned char *u = (const unsigned char *)s;
    size_t i = 0;
    while (i < len && pos < cap) {
        uint32_t c = u[i];
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra) c &= 0x3F >> extra;
        i++;
        for (; extra > 0 && i < len; extra--, i++) c = (c << 6) | (u[i] & 0x3F);
        if (c >= 0x10000) {
            if (pos + 1 >= cap) break;
            c -= 0x10000;
            out[pos++] = 0xD800 + (c >> 10);
            out[pos++] = 0xDC00 + (c & 0x3FF);
        } else {
            out[pos++] = (wchar16)c;
        }
    }
    return pos;
}

/* ---- the file as lines ---- */

typedef struct { char **line; size_t count; } lines_t;

static void read_lines(const char *path, lines_t *l)
{
    l->line = NULL;
    l->count = 0;
    FILE *f = fopen(path, "rb");
    if (!f) return;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(size + 1);
    size = (long)fread(text, 1, size, f);
    fclose(f);
    text[size] = 0;
    char *p = text;
    if (size >= 3 && (unsigned char)p[0] == 0xEF && (unsigned char)p[1] == 0xBB && (unsigned char)p[2] == 0xBF) p += 3;
    l->line = malloc(sizeof(char *) * (size + 1));
    while (*p) {
        char *end = strchr(p, '\n');
        size_t n = end ? (size_t)(end - p) : strlen(p);
        size_t k = n;
        if (k > 0 && p[k - 1] == '\r') k--;
        l->line[l->count] = malloc(k + 1);
        memcpy(l->line[l->count], p, k);
        l->line[l->count][k] = 0;
        l->count++;
        p += n + (end ? 1 : 0);
    }
    free(text);
}

static void free_lines(lines_t *l)
{
    for (size_t i = 0; i < l->count; i++) free(l->line[i]);
    free(l->line);
}

static int write_lines(const char *path, lines_t *l)
{
    FILE *f = fopen(path, "wb");
    if (!f) return 0;
    for (size_t i = 0; i < l->count; i++) {
        if (!l->line[i]) continue;
        fputs(l->line[i], f);
        fputs("\r\n", f);
    }
    return fclose(f) == 0;
}

static int is_blank(char c) { return c == ' ' || c == '\t'; }

/* Trims blanks on both sides of s[0..*len), returning the new start. */
static const char *trim(const char *s, size_t *len)
{
    while (*len > 0 && is_blank(*s)) { s++; (*len)--; }
    while (*len > 0 && is_blank(s[*len - 1])) (*len)--;
    return s;
}

static int same_name(const char *a, size_t alen, const char *b)
{
    size_t blen = strlen(b);
    if (alen != blen) return 0;
    for (size_t i = 0; i < alen; i++) {
        char x = a[i], y = b[i];
        if (x >= 'A' && x <= 'Z') x += 32;
        if (y >= 'A' && y <= 'Z') y += 32;
        if (x != y) return 0;
    }
    return 1;
}

/* The section name of a "[name]" line, or NULL. */
static const char *section_of(const char *line, size_t *len)
{
    size_t n = strlen(line);
    const char *s = trim(line, &n);
    if (n < 2 || s[0] != '[') return NULL;
    const char *close = memchr(s, ']', n);
    if (!close) return NULL;
    *len = (size_t)(close - s - 1);
    return trim(s + 1, len);
}

/* The key of a "key=value" line, or NULL; the value is returned through val/vlen. */
static const char *key_of(const char *line, size_t *klen, const char **val, size_t *vlen)
{
    size_t n = strlen(line);
    const char *s = trim(line, &n);
    if (n == 0 || s[0] == ';') return NULL;
    const char *eq = memchr(s, '=', n);
    if (!eq) {
        *klen = n;
        *val = s + n;
        *vlen = 0;
        return s;
    }
    *klen = (size_t)(eq - s);
    *vlen = n - *klen - 1;
    *val = trim(eq + 1, vlen);
    return trim(s, klen);
}

/* Index of the header line of the section, or -1. */
static long find_section(lines_t *l, const char *section)
{
    for (size_t i = 0; i < l->count; i++) {
        size_t len;
        const char *name = section_of(l->line[i], &len);
        if (name && same_name(name, len, section)) return (long)i;
    }
    return -1;
}

/* One past the last line of the section that starts at header. */
static size_t section_end(lines_t *l, long header)
{
    size_t i = (size_t)header + 1;
    size_t len;
    while (i < l->count && !section_of(l->line[i], &len)) i++;
    return i;
}

/* ---- GetPrivateProfileStringW ---- */

/* Copies a list of names, each closed by a null, the list closed by a second null. */
static int put_list(const char **names, const size_t *lens, size_t count, wchar16 *out, size_t cap)
{
    size_t pos = 0;
    if (cap < 2) { if (cap) out[0] = 0; return 0; }
    for (size_t i = 0; i < count; i++) {
        size_t next = put_utf16(names[i], lens[i], out, pos, cap - 2);
        out[next] = 0;
        pos = next + 1;
        if (pos >= cap - 1) { out[cap - 2] = 0; out[cap - 1] = 0; return (int)(cap - 2); }
    }
    out[pos] = 0;
    if (count == 0) out[1] = 0;
    return (int)pos;
}

int GetPrivateProfileStringW(const wchar16 *lpAppName, const wchar16 *lpKeyName, const wchar16 *lpDefault,
                             wchar16 *lpReturnedString, int nSize, const wchar16 *lpFileName)
{
    if (!lpReturnedString || nSize <= 0) return 0;
    size_t cap = (size_t)nSize;
    char *path = to_utf8(lpFileName);
    char *section = to_utf8(lpAppName);
    char *key = to_utf8(lpKeyName);
    lines_t l;
    read_lines(path ? path : "", &l);
    int result = -1;

    if (!section || !key) {
        const char **names = malloc(sizeof(char *) * (l.count + 1));
        size_t *lens = malloc(sizeof(size_t) * (l.count + 1));
        size_t count = 0;
        if (!section) {
            for (size_t i = 0; i < l.count; i++)
                if ((names[count] = section_of(l.line[i], &lens[count]))) count++;
        } else {
            long header = find_section(&l, section);
            if (header >= 0) {
                size_t end = section_end(&l, header);
                for (size_t i = (size_t)header + 1; i < end; i++) {
                    const char *val;
                    size_t vlen;
                    if ((names[count] = key_of(l.line[i], &lens[count], &val, &vlen))) count++;
                }
            }
        }
        result = put_list(names, lens, count, lpReturnedString, cap);
        free(names);
        free(lens);
    } else {
        long header = find_section(&l, section);
        if (header >= 0) {
            size_t end = section_end(&l, header);
            for (size_t i = (size_t)header + 1; i < end && result < 0; i++) {
                size_t klen, vlen;
                const char *val;
                const char *k = key_of(l.line[i], &klen, &val, &vlen);
                if (!k || !same_name(k, klen, key)) continue;
                /* A value in matching quotes is returned without them. */
                if (vlen >= 2 && (val[0] == '"' || val[0] == '\'') && val[vlen - 1] == val[0]) { val++; vlen -= 2; }
                size_t pos = put_utf16(val, vlen, lpReturnedString, 0, cap - 1);
                lpReturnedString[pos] = 0;
                result = (int)pos;
            }
        }
        if (result < 0) {
            /* Not found: the default, without trailing blanks. */
            char *def = to_utf8(lpDefault);
            size_t dlen = def ? strlen(def) : 0;
            while (dlen > 0 && is_blank(def[dlen - 1])) dlen--;
            size_t pos = put_utf16(def ? def : "", dlen, lpReturnedString, 0, cap - 1);
            lpReturnedString[pos] = 0;
            result = (int)pos;
            free(def);
        }
    }

    free_lines(&l);
    free(path);
    free(section);
    free(key);
    return result;
}

/* ---- WritePrivateProfileStringW ---- */

static char *make_line(const char *a, const char *sep, const char *b, const char *end)
{
    char *s = malloc(strlen(a) + strlen(sep) + strlen(b) + strlen(end) + 1);
    strcpy(s, a);
    strcat(s, sep);
    strcat(s, b);
    strcat(s, end);
    return s;
}

/* Inserts a line at index at, growing the list. */
static void insert_line(lines_t *l, size_t at, char *line)
{
    l->line = realloc(l->line, sizeof(char *) * (l->count + 1));
    memmove(l->line + at + 1, l->line + at, sizeof(char *) * (l->count - at));
    l->line[at] = line;
    l->count++;
}

int WritePrivateProfileStringW(const wchar16 *lpAppName, const wchar16 *lpKeyName, const wchar16 *lpString,
                               const wchar16 *lpFileName)
{
    if (!lpAppName || !lpFileName) return 0;
    char *path = to_utf8(lpFileName);
    char *section = to_utf8(lpAppName);
    char *key = to_utf8(lpKeyName);
    char *value = to_utf8(lpString);
    lines_t l;
    read_lines(path, &l);
    long header = find_section(&l, section);

    if (!key) {
        /* No key: the whole section goes. */
        if (header >= 0) {
            size_t end = section_end(&l, header);
            for (size_t i = (size_t)header; i < end; i++) { free(l.line[i]); l.line[i] = NULL; }
        }
    } else {
        long found = -1;
        size_t end = 0;
        if (header >= 0) {
            end = section_end(&l, header);
            for (size_t i = (size_t)header + 1; i < end && found < 0; i++) {
                size_t klen, vlen;
                const char *val;
                const char *k = key_of(l.line[i], &klen, &val, &vlen);
                if (k && same_name(k, klen, key)) found = (long)i;
            }
        }
        if (!value) {
            /* No value: the key goes. */
            if (found >= 0) { free(l.line[found]); l.line[found] = NULL; }
        } else if (found >= 0) {
            free(l.line[found]);
            l.line[found] = make_line(key, "=", value, "");
        } else if (header >= 0) {
            /* A new key follows the last non-empty line of its section. */
            size_t at = end;
            while (at > (size_t)header + 1 && l.line[at - 1][0] == 0) at--;
            insert_line(&l, at, make_line(key, "=", value, ""));
        } else {
            insert_line(&l, l.count, make_line("[", section, "]", ""));
            insert_line(&l, l.count, make_line(key, "=", value, ""));
        }
    }

    int ok = write_lines(path, &l);
    free_lines(&l);
    free(path);
    free(section);
    free(key);
    free(value);
    return ok;
}

/* ---- modules ---- */

static void *open_module(const wchar16 *name, int flags)
{
    char *path = to_utf8(name);
    void *h = path != NULL ? dlopen(path, flags) : NULL;
    free(path);
    return h;
}

void *LoadLibraryExW(const wchar16 *path, void *file, uint32_t flags)
{
    (void)file; (void)flags;
    return open_module(path, RTLD_NOW | RTLD_GLOBAL);
}

/* A module counts as loaded only if the process already holds it; nothing is loaded here. */
void *GetModuleHandleW(const wchar16 *moduleName)
{
    return open_module(moduleName, RTLD_NOW | RTLD_NOLOAD);
}
