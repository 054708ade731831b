/* Stand-in for the kernel32 module functions that Drabezo.TorveNo.Ctep (012) calls to load its native bridge
   (LoadLibraryEx, GetModuleHandle), mapped to this library with Mono's <dllmap> on Linux. Names arrive as UTF-16
   (CharSet.Unicode) and are handed to the system loader. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>

static char *utf8(const uint16_t *s)
{
    size_t n = 0, i = 0;
    char *out;
    if (s == NULL)
        return NULL;
    while (s[n] != 0)
        n++;
    out = malloc(n * 3 + 1);
    if (out == NULL)
        return NULL;
    for (size_t k = 0; k < n; k++) {
        uint16_t c = s[k];
        if (c < 0x80) {
            out[i++] = (char)c;
        } else if (c < 0x800) {
            out[i++] = (char)(0xC0 | (c >> 6));
            out[i++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[i++] = (char)(0xE0 | (c >> 12));
            out[i++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[i++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[i] = '\0';
    return out;
}

static void *open_module(const uint16_t *name, int flags)
{
    char *path = utf8(name);
    void *h = path != NULL ? dlopen(path, flags) : NULL;
    free(path);
    return h;
}

void *LoadLibraryExW(const uint16_t *path, void *file, uint32_t flags)
{
    (void)file; (void)flags;
    return open_module(path, RTLD_NOW | RTLD_GLOBAL);
}

/* A module counts as loaded only if the process already holds it; nothing is loaded here. */
void *GetModuleHandleW(const uint16_t *moduleName)
{
    return open_module(moduleName, RTLD_NOW | RTLD_NOLOAD);
}
