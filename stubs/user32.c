/* Stand-in for Windows' user32 and kernel32 on Linux: only what the library and its tests call. */
#define _GNU_SOURCE
#include <stdint.h>
#include <unistd.h>

typedef struct { void *hwnd; unsigned message; intptr_t wParam, lParam; } MSG;

static struct { void *hwnd; int index; intptr_t value; } longs[64];
static int nlongs, head, tail;
static MSG queue[64];

static intptr_t *slot(void *hwnd, int index)
{
    int i = 0;
    while (i < nlongs && (longs[i].hwnd != hwnd || longs[i].index != index))
        i++;
    if (i == nlongs)
    {
        longs[i].hwnd = hwnd;
        longs[i].index = index;
        nlongs++;
    }
    return &longs[i].value;
}

intptr_t GetWindowLongPtr(void *hwnd, int index)
{
    return *slot(hwnd, index);
}

intptr_t SetWindowLongPtr(void *hwnd, int index, intptr_t value)
{
    intptr_t *p = slot(hwnd, index), old = *p;
    *p = value;
    return old;
}

intptr_t CallWindowProc(intptr_t (*proc)(void *, unsigned, intptr_t, intptr_t), void *hwnd, unsigned msg, intptr_t wParam, intptr_t lParam)
{
    return proc(hwnd, msg, wParam, lParam);
}

unsigned GetCurrentThreadId(void)
{
    return gettid();
}

int PostThreadMessage(unsigned thread, unsigned msg, intptr_t wParam, intptr_t lParam)
{
    if (thread != (unsigned)gettid() || tail - head == 64)
        return 0;
    queue[tail++ % 64] = (MSG){ 0, msg, wParam, lParam };
    return 1;
}

int PeekMessage(MSG *msg, void *hwnd, unsigned min, unsigned max, unsigned remove)
{
    if (head == tail)
        return 0;
    *msg = queue[head++ % 64];
    return 1;
}
