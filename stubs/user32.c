/*
 * Stand-in for the Windows user32.dll (built as libuser32.so and libUser32.so).
 * Only the three calls the wizard makes: PostMessage, ShowWindowAsync and SetForegroundWindow.
 * Under Mono a Form's Handle is its X11 window; Mono's WinForms hands a ClientMessage of type
 * _SWF_PostMessageAtom (data: hwnd, msg, wParam, lParam) to that window's WndProc.
 */
#include <X11/Xlib.h>
#include <stdint.h>
#include <string.h>

intptr_t PostMessage(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
    Display *dpy;
    XEvent ev;
    Status status;

    if (hwnd == 0)
    {
        return 0;
    }
    dpy = XOpenDisplay(NULL);
    if (dpy == NULL)
    {
        return 0;
    }
    memset(&ev, 0, sizeof(ev));
    ev.xclient.type = ClientMessage;
    ev.xclient.display = dpy;
    ev.xclient.window = (Window)hwnd;
    ev.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = (long)hwnd;
    ev.xclient.data.l[1] = (long)msg;
    ev.xclient.data.l[2] = (long)wParam;
    ev.xclient.data.l[3] = (long)lParam;
    status = XSendEvent(dpy, (Window)hwnd, False, 0, &ev);
    XFlush(dpy);
    XCloseDisplay(dpy);
    return status != 0;
}

static int Raise(intptr_t hwnd, int focus)
{
    Display *dpy;

    if (hwnd == 0)
    {
        return 0;
    }
    dpy = XOpenDisplay(NULL);
    if (dpy == NULL)
    {
        return 0;
    }
    XMapRaised(dpy, (Window)hwnd);
    if (focus)
    {
        XSetInputFocus(dpy, (Window)hwnd, RevertToParent, CurrentTime);
    }
    XFlush(dpy);
    XCloseDisplay(dpy);
    return 1;
}

int ShowWindowAsync(intptr_t hWnd, int cmdShow)
{
    return Raise(hWnd, 0);
}

int SetForegroundWindow(intptr_t hWnd)
{
    return Raise(hWnd, 1);
}
