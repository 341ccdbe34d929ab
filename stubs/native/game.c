/* Stand-in for the game: an executable named like the game's. It appends its command line to
 * game-commandline.txt beside itself (an argument holding a space in quotes), shows a window of
 * class "mohaa" titled after its own file name (MOHAA for MOHAA.exe), and appends the characters
 * posted to it (MessageSender) to game-console.txt. It ends when its window is closed. */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <libgen.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

static FILE *open_beside(const char *self, const char *name) {
    char path[4096], dir[4096];
    snprintf(dir, sizeof dir, "%s", self);
    snprintf(path, sizeof path, "%s/%s", dirname(dir), name);
    return fopen(path, "a");
}

int main(int argc, char **argv) {
    char self[4096] = {0};
    if (readlink("/proc/self/exe", self, sizeof self - 1) < 0) snprintf(self, sizeof self, "%s", argv[0]);
    FILE *f = open_beside(self, "game-commandline.txt");
    /* An argument holding a space is written in quotes, as it stood on the command line. */
    for (int i = 1; f && i < argc; i++) fprintf(f, strchr(argv[i], ' ') ? "%s\"%s\"" : "%s%s", i > 1 ? " " : "", argv[i]);
    if (f) { fputc('\n', f); fclose(f); }

    Display *d = XOpenDisplay(NULL);
    if (!d) return 1;
    Window w = XCreateSimpleWindow(d, DefaultRootWindow(d), 0, 0, 320, 240, 0, 0, 0);
    XClassHint hint = { "mohaa", "mohaa" };
    XSetClassHint(d, w, &hint);
    char title[4096], name[4096];
    snprintf(name, sizeof name, "%s", self);
    snprintf(title, sizeof title, "%s", basename(name));
    if (strrchr(title, '.')) *strrchr(title, '.') = 0;
    XStoreName(d, w, title);
    long pid = getpid();
    XChangeProperty(d, w, XInternAtom(d, "_NET_WM_PID", False), XA_CARDINAL, 32, PropModeReplace, (unsigned char *)&pid, 1);
    Atom close_atom = XInternAtom(d, "WM_DELETE_WINDOW", False), message = XInternAtom(d, "WM_MESSAGE", False);
    XSetWMProtocols(d, w, &close_atom, 1);
    XMapWindow(d, w);
    XFlush(d);
    for (;;) {
        XEvent ev;
        XNextEvent(d, &ev);
        if (ev.type != ClientMessage) continue;
        if ((Atom)ev.xclient.data.l[0] == close_atom) break;
        if (ev.xclient.message_type == message && ev.xclient.data.l[0] == 0x0102) {
            FILE *c = open_beside(self, "game-console.txt");
            if (c) { fputc((int)ev.xclient.data.l[1] == '\r' ? '\n' : (int)ev.xclient.data.l[1], c); fclose(c); }
        }
    }
    XCloseDisplay(d);
    return 0;
}
