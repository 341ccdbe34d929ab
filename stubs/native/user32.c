/* Stand-in for Windows' user32.dll: only the functions MOHAAC imports, over X11.
 * A window handle is an X window id; top-level windows are the children of the root window or, where a
 * window manager has put them in its frames, the client windows inside those frames. */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef int (*EnumWindowsProc)(int hwnd, int lparam);

static Display *open_display(void) { return XOpenDisplay(NULL); }

/* The window's title (_NET_WM_NAME, else WM_NAME) into buf; returns its length. */
static int window_title(Display *d, Window w, char *buf, int max) {
    Atom type; int format; unsigned long n, after; unsigned char *data = NULL;
    buf[0] = 0;
    if (XGetWindowProperty(d, w, XInternAtom(d, "_NET_WM_NAME", False), 0, 1024, False,
                           XInternAtom(d, "UTF8_STRING", False), &type, &format, &n, &after, &data) == Success && data) {
        snprintf(buf, max, "%s", (char *)data);
        XFree(data);
    } else {
        char *name = NULL;
        if (XFetchName(d, w, &name) && name) { snprintf(buf, max, "%s", name); XFree(name); }
    }
    return (int)strlen(buf);
}

static int window_pid(Display *d, Window w) {
    Atom type; int format; unsigned long n, after; unsigned char *data = NULL; int pid = 0;
    if (XGetWindowProperty(d, w, XInternAtom(d, "_NET_WM_PID", False), 0, 1, False, XA_CARDINAL,
                           &type, &format, &n, &after, &data) == Success && data) {
        if (n == 1) pid = (int)*(unsigned long *)data;
        XFree(data);
    }
    return pid;
}

/* A window manager marks each client window it manages with WM_STATE. */
static int has_wm_state(Display *d, Window w) {
    Atom type = None; int format; unsigned long n, after; unsigned char *data = NULL;
    XGetWindowProperty(d, w, XInternAtom(d, "WM_STATE", False), 0, 0, False, AnyPropertyType,
                       &type, &format, &n, &after, &data);
    if (data) XFree(data);
    return type != None;
}

/* w itself or the first window below it marked with WM_STATE; 0 if there is none. */
static Window find_client(Display *d, Window w) {
    Window root, parent, *children = NULL, found = 0; unsigned int n = 0;
    if (has_wm_state(d, w)) return w;
    if (!XQueryTree(d, w, &root, &parent, &children, &n)) return 0;
    for (unsigned int i = 0; i < n && !found; i++) found = find_client(d, children[i]);
    if (children) XFree(children);
    return found;
}

static int top_windows(Display *d, Window **list) {
    Window root, parent; unsigned int n = 0;
    *list = NULL;
    XQueryTree(d, DefaultRootWindow(d), &root, &parent, list, &n);
    for (unsigned int i = 0; i < n; i++) {
        Window client = find_client(d, (*list)[i]);
        if (client) (*list)[i] = client;
    }
    return (int)n;
}

intptr_t FindWindow(const char *cls, const char *title) {
    Display *d = open_display(); Window *list; intptr_t found = 0; char buf[1024];
    if (!d) return 0;
    int n = top_windows(d, &list);
    for (int i = n - 1; i >= 0 && !found; i--) {
        if (cls) {
            XClassHint hint;
            if (!XGetClassHint(d, list[i], &hint)) continue;
            int match = (hint.res_class && strcmp(hint.res_class, cls) == 0) || (hint.res_name && strcmp(hint.res_name, cls) == 0);
            XFree(hint.res_name); XFree(hint.res_class);
            if (!match) continue;
        }
        if (title) { window_title(d, list[i], buf, sizeof buf); if (strcmp(buf, title) != 0) continue; }
        found = (intptr_t)list[i];
    }
    if (list) XFree(list);
    XCloseDisplay(d);
    return found;
}

int GetWindowText(intptr_t hwnd, char *buf, int max) {
    Display *d = open_display(); int len;
    if (!d || max <= 0) return 0;
    len = window_title(d, (Window)hwnd, buf, max);
    XCloseDisplay(d);
    return len;
}

int GetWindowThreadProcessId(intptr_t hwnd, int *pid) {
    Display *d = open_display(); int p;
    if (!d) return 0;
    p = window_pid(d, (Window)hwnd);
    XCloseDisplay(d);
    if (pid) *pid = p;
    return p;
}

int GetWindowModuleFileName(int hwnd, char *buf, int max) {
    char link[64]; int pid = 0; ssize_t n;
    GetWindowThreadProcessId(hwnd, &pid);
    if (pid == 0 || max <= 0) return 0;
    snprintf(link, sizeof link, "/proc/%d/exe", pid);
    n = readlink(link, buf, max - 1);
    if (n < 0) return 0;
    buf[n] = 0;
    return (int)n;
}

intptr_t GetForegroundWindow(void) {
    Display *d = open_display(); Window focus = 0; int revert;
    if (!d) return 0;
    XGetInputFocus(d, &focus, &revert);
    /* The focus may sit in a child window: climb to the client or top-level one. */
    while (focus > 1 && !has_wm_state(d, focus)) {
        Window root, parent, *children = NULL; unsigned int n;
        if (!XQueryTree(d, focus, &root, &parent, &children, &n)) break;
        if (children) XFree(children);
        if (parent == root) break;
        focus = parent;
    }
    XCloseDisplay(d);
    return focus > 1 ? (intptr_t)focus : 0;
}

int EnumWindows(EnumWindowsProc proc, int lparam) {
    Display *d = open_display(); Window *list;
    if (!d) return 0;
    int n = top_windows(d, &list);
    XCloseDisplay(d);
    for (int i = 0; i < n; i++) if (!proc((int)list[i], lparam)) break;
    if (list) XFree(list);
    return 1;
}

int GetWindowRect(intptr_t hwnd, RECT *rect) {
    Display *d = open_display(); Window root, child; int x, y; unsigned int w, h, border, depth; int ok;
    if (!d) return 0;
    ok = XGetGeometry(d, (Window)hwnd, &root, &x, &y, &w, &h, &border, &depth) &&
         XTranslateCoordinates(d, (Window)hwnd, root, 0, 0, &x, &y, &child);
    XCloseDisplay(d);
    if (!ok) return 0;
    rect->left = x; rect->top = y; rect->right = x + (int)w; rect->bottom = y + (int)h;
    return 1;
}

int MoveWindow(intptr_t hwnd, int x, int y, int w, int h, int repaint) {
    Display *d = open_display();
    if (!d) return 0;
    XMoveResizeWindow(d, (Window)hwnd, x, y, w > 0 ? w : 1, h > 0 ? h : 1);
    XCloseDisplay(d);
    return 1;
}

/* Virtual-key codes of letters, digits and F1-F12 mapped to X key symbols. */
static KeySym vk_keysym(int vk) {
    if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
    if (vk >= 0x70 && vk <= 0x7B) return XK_F1 + (vk - 0x70);
    switch (vk) { case 0x20: return XK_space; case 0x0D: return XK_Return; case 0x1B: return XK_Escape; }
    return NoSymbol;
}

short GetAsyncKeyState(int vk) {
    Display *d = open_display(); char keys[32]; KeySym sym = vk_keysym(vk); short state = 0;
    if (!d) return 0;
    if (sym != NoSymbol) {
        KeyCode code = XKeysymToKeycode(d, sym);
        XQueryKeymap(d, keys);
        if (code && (keys[code / 8] & (1 << (code % 8)))) state = (short)0x8000;
    }
    XCloseDisplay(d);
    return state;
}

/* A posted message reaches the window as a ClientMessage of type "WM_MESSAGE": msg, wParam, lParam. */
int PostMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam) {
    Display *d = open_display(); XEvent ev;
    if (!d) return 0;
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.window = (Window)hwnd;
    ev.xclient.message_type = XInternAtom(d, "WM_MESSAGE", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = msg; ev.xclient.data.l[1] = (long)wparam; ev.xclient.data.l[2] = (long)lparam;
    int ok = XSendEvent(d, (Window)hwnd, False, NoEventMask, &ev) != 0;
    XFlush(d);
    XCloseDisplay(d);
    return ok;
}
