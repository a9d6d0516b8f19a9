/* Stand-in for outside code: the ActiveX window-finder control (CLSID C9226EE6-D987-44EC-8396-8E117221A725)
 * and the COM activation of ole32.dll that creates it, over this machine's X11 windows: a window handle
 * is an X window id. Mono loads this library for "ole32.dll". DragGetWnd_Drop stands in for the user's
 * drag, which on Windows the control itself tracks. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/extensions/XRes.h>

typedef int HRESULT;
typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } GUID;
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)
#define CONNECT_E_CANNOTCONNECT ((HRESULT)0x80040202)
/* The function in vtable slot n of the COM interface pointer p, as type T. */
#define SLOT(p, n, T) ((T)(*(void ***)(p))[n])

static const GUID CLSID_DragGetWnd = { 0xC9226EE6, 0xD987, 0x44EC, { 0x83, 0x96, 0x8E, 0x11, 0x72, 0x21, 0xA7, 0x25 } };
static const GUID IID_IUnknown = { 0, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IDispatch = { 0x00020400, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID__DragGetWnd = { 0xA23A5A5A, 0x199E, 0x4DFF, { 0xAE, 0xAD, 0x41, 0x7E, 0xD2, 0x17, 0x80, 0xCB } };
static const GUID IID___DragGetWnd = { 0x0DDB186C, 0xEB88, 0x49C3, { 0xAC, 0xA9, 0x28, 0x2E, 0xC5, 0x93, 0x3B, 0x31 } };
static const GUID IID_IConnectionPointContainer = { 0xB196B284, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IConnectionPoint = { 0xB196B286, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };

struct Control;
/* One of the control's interfaces: its vtable and the control it belongs to. */
typedef struct { void **vtbl; struct Control *control; } Iface;
typedef struct Control { Iface dispatch, container, point; unsigned refs; } Control;
/* A sink advised on a control's connection point; one list holds those of every live control. */
typedef struct Sink { Control *owner; unsigned cookie; void *sink; struct Sink *next; } Sink;
static Sink *sinks;
static unsigned lastCookie;
static Display *display;

static int Same(const GUID *a, const GUID *b) { return !memcmp(a, b, sizeof(GUID)); }
static HRESULT NotImpl(void) { return E_NOTIMPL; }
static unsigned AddRef(Iface *i) { return ++i->control->refs; }

static void Unlink(Sink **link)
{
    Sink *s = *link;
    *link = s->next;
    SLOT(s->sink, 2, unsigned (*)(void *))(s->sink);
    free(s);
}

static unsigned Release(Iface *i)
{
    Control *c = i->control;
    unsigned refs = --c->refs;
    if (!refs)
    {
        for (Sink **link = &sinks; *link; )
            if ((*link)->owner == c) Unlink(link); else link = &(*link)->next;
        free(c);
    }
    return refs;
}

static HRESULT QueryInterface(Iface *i, const GUID *iid, void **out)
{
    Control *c = i->control;
    if (Same(iid, &IID_IUnknown) || Same(iid, &IID_IDispatch) || Same(iid, &IID__DragGetWnd)) *out = &c->dispatch;
    else if (Same(iid, &IID_IConnectionPointContainer)) *out = &c->container;
    else if (Same(iid, &IID_IConnectionPoint)) *out = &c->point;
    else { *out = NULL; return E_NOINTERFACE; }
    AddRef(i);
    return 0;
}

static int IgnoreError(Display *d, XErrorEvent *e) { return 0; }

static Display *X(void)
{
    if (!display)
    {
        XSetErrorHandler(IgnoreError);
        display = XOpenDisplay(NULL);
    }
    return display;
}

/* _DragGetWnd.GetName: WM_NAME of window *hand or of its nearest named ancestor, as a BSTR. */
static HRESULT GetName(Iface *i, int *hand, uint16_t **ret)
{
    Display *d = X();
    Window w = (Window)(unsigned)*hand, root, parent, *children;
    unsigned count;
    char *name = NULL;
    while (d && w && !XFetchName(d, w, &name) && XQueryTree(d, w, &root, &parent, &children, &count))
    {
        if (children) XFree(children);
        w = parent;
    }
    size_t length = name ? strlen(name) : 0;
    uint32_t *bstr = malloc(4 + 2 * length + 2);
    uint16_t *text = (uint16_t *)(bstr + 1);
    bstr[0] = 2 * length;
    for (size_t k = 0; k < length; k++) text[k] = (unsigned char)name[k];
    text[length] = 0;
    if (name) XFree(name);
    *ret = text;
    return 0;
}

static HRESULT FindConnectionPoint(Iface *i, const GUID *iid, void **out)
{
    if (!Same(iid, &IID___DragGetWnd)) { *out = NULL; return CONNECT_E_NOCONNECTION; }
    *out = &i->control->point;
    AddRef(i);
    return 0;
}

static HRESULT GetConnectionInterface(Iface *i, GUID *iid) { *iid = IID___DragGetWnd; return 0; }

static HRESULT GetConnectionPointContainer(Iface *i, void **out)
{
    *out = &i->control->container;
    AddRef(i);
    return 0;
}

static HRESULT Advise(Iface *i, void *unknown, unsigned *cookie)
{
    void *sink;
    if (SLOT(unknown, 0, HRESULT (*)(void *, const GUID *, void **))(unknown, &IID___DragGetWnd, &sink)) return CONNECT_E_CANNOTCONNECT;
    Sink *s = malloc(sizeof *s);
    *s = (Sink){ i->control, *cookie = ++lastCookie, sink, sinks };
    sinks = s;
    return 0;
}

static HRESULT Unadvise(Iface *i, unsigned cookie)
{
    for (Sink **link = &sinks; *link; link = &(*link)->next)
        if ((*link)->owner == i->control && (*link)->cookie == cookie) { Unlink(link); return 0; }
    return CONNECT_E_NOCONNECTION;
}

static void *dispatchVtbl[] = { QueryInterface, AddRef, Release, NotImpl, NotImpl, NotImpl, NotImpl, GetName };
static void *containerVtbl[] = { QueryInterface, AddRef, Release, NotImpl, FindConnectionPoint };
static void *pointVtbl[] = { QueryInterface, AddRef, Release, GetConnectionInterface, GetConnectionPointContainer,
    Advise, Unadvise, NotImpl };

HRESULT CoCreateInstance(const GUID *clsid, void *outer, unsigned context, const GUID *iid, void **out)
{
    if (!Same(clsid, &CLSID_DragGetWnd)) { *out = NULL; return REGDB_E_CLASSNOTREG; }
    Control *c = malloc(sizeof *c);
    *c = (Control){ { dispatchVtbl, c }, { containerVtbl, c }, { pointVtbl, c }, 1 };
    HRESULT hr = QueryInterface(&c->dispatch, iid, out);
    Release(&c->dispatch);
    return hr;
}

/* The user releases the finder at screen point (x, y): every advised sink gets GetWndOK(hwnd, pid)
 * through its vtable slot 7, for the top-level window there and the pid of the client that made it. */
void DragGetWnd_Drop(int x, int y)
{
    Display *d = X();
    Window root, top = 0;
    int pid = 0, tx, ty;
    if (!d) return;
    root = DefaultRootWindow(d);
    XTranslateCoordinates(d, root, root, x, y, &tx, &ty, &top);
    XResClientIdSpec spec = { top, XRES_CLIENT_ID_PID_MASK };
    XResClientIdValue *ids;
    long count;
    if (top && XResQueryClientIds(d, 1, &spec, &count, &ids) == Success)
    {
        for (long k = 0; k < count; k++)
        {
            pid_t client = XResGetClientPid(&ids[k]);
            if (client > 0) pid = client;
        }
        XResClientIdsDestroy(count, ids);
    }
    for (Sink *s = sinks, *next; s; s = next)
    {
        next = s->next;
        SLOT(s->sink, 7, void (*)(void *, int, int))(s->sink, (int)top, pid);
    }
}
