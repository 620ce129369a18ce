/*
 * A small stand-in for the one user32 call BRIRIBEX makes: SendMessage.
 * Mono on Linux loads it as libuser32.so from beside BRIRIBEX.exe.
 *
 * EM_GETOLEINTERFACE hands back, for each window, one COM-style object laid out as
 * ITextServices (IUnknown, 16 more methods, then OnTxPropertyBitsChange). That object
 * keeps the property bits it is told about (PlainTextRichTextBox.DisableBeep clears
 * TXTBIT_ALLOWBEEP). Every other message returns 0.
 *
 * Mono does not honour the `_VtblGap1_16` name in the managed ITextServices declaration: it
 * counts it as one method and calls OnTxPropertyBitsChange through slot 4. So the object
 * answers there too, as well as at slot 19 where Windows calls it.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define EM_GETOLEINTERFACE 0x043C
#define S_OK 0
#define E_NOINTERFACE ((int32_t)0x80004002)

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

/* IUnknown {00000000-0000-0000-C000-000000000046}, ITextServices {8d33f740-cf58-11ce-a89d-00aa006cadc5} */
static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_ITextServices = { 0x8d33f740, 0xcf58, 0x11ce, { 0xa8, 0x9d, 0x00, 0xaa, 0x00, 0x6c, 0xad, 0xc5 } };

typedef struct TextServices TextServices;

typedef struct
{
    int32_t (*QueryInterface)(TextServices *self, const GUID *iid, void **out);
    uint32_t (*AddRef)(TextServices *self);
    uint32_t (*Release)(TextServices *self);
    int32_t (*NotImplemented)(TextServices *self);
    int32_t (*OnTxPropertyBitsChangeMono)(TextServices *self, uint32_t mask, int32_t bits);
    int32_t (*NotImplementedRest[14])(TextServices *self);
    int32_t (*OnTxPropertyBitsChange)(TextServices *self, uint32_t mask, int32_t bits);
} TextServicesVtbl;

struct TextServices
{
    const TextServicesVtbl *vtbl;
    uint32_t refs;
    void *hwnd;
    uint32_t propertyBits;
    TextServices *next;
};

static TextServices *windows;

static int32_t query_interface(TextServices *self, const GUID *iid, void **out)
{
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) == 0 || memcmp(iid, &IID_ITextServices, sizeof(GUID)) == 0)
    {
        self->refs++;
        *out = self;
        return S_OK;
    }
    *out = NULL;
    return E_NOINTERFACE;
}

static uint32_t add_ref(TextServices *self)
{
    return ++self->refs;
}

/* The window holds one reference, so the object and its bits live as long as the window's entry */
static uint32_t release(TextServices *self)
{
    if (self->refs > 1)
        self->refs--;
    return self->refs;
}

static int32_t not_implemented(TextServices *self)
{
    (void)self;
    return (int32_t)0x80004001; /* E_NOTIMPL */
}

static int32_t on_tx_property_bits_change(TextServices *self, uint32_t mask, int32_t bits)
{
    self->propertyBits = (self->propertyBits & ~mask) | ((uint32_t)bits & mask);
    return S_OK;
}

static const TextServicesVtbl vtbl = {
    query_interface, add_ref, release,
    not_implemented,
    on_tx_property_bits_change,
    { not_implemented, not_implemented, not_implemented, not_implemented,
      not_implemented, not_implemented, not_implemented, not_implemented,
      not_implemented, not_implemented, not_implemented, not_implemented,
      not_implemented, not_implemented },
    on_tx_property_bits_change
};

/* A new rich edit allows beeps (TXTBIT_ALLOWBEEP 0x800), as on Windows */
static TextServices *text_services_for(void *hwnd)
{
    TextServices *ts;
    for (ts = windows; ts != NULL; ts = ts->next)
    {
        if (ts->hwnd == hwnd)
            return ts;
    }
    ts = calloc(1, sizeof(TextServices));
    if (ts == NULL)
        return NULL;
    ts->vtbl = &vtbl;
    ts->refs = 1;
    ts->hwnd = hwnd;
    ts->propertyBits = 0x800;
    ts->next = windows;
    windows = ts;
    return ts;
}

intptr_t SendMessage(void *hwnd, int32_t msg, intptr_t wParam, void **lParam)
{
    (void)wParam;
    if (msg == EM_GETOLEINTERFACE && lParam != NULL)
    {
        TextServices *ts = text_services_for(hwnd);
        if (ts == NULL)
            return 0;
        ts->refs++;
        *lParam = ts;
        return 1;
    }
    return 0;
}
