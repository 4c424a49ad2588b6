/* Stand-in for the Windows user32 functions FindWindowW, GetClientRect and PostMessageW (Linux has no user32).
   The host registers windows (title, client size) and reads back the posted messages. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

typedef struct { intptr_t hwnd; uint16_t title[256]; int width, height; } Window;
typedef struct { intptr_t hwnd; uint32_t msg; uintptr_t wParam; intptr_t lParam; } Posted;
typedef struct { int32_t left, top, right, bottom; } RECT;

static Window windows[64];
static int windowCount;
static Posted *posted;
static int postedCount, postedCap;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int same(const uint16_t *a, const uint16_t *b)
{
    while (*a && *a == *b) { a++; b++; }
    return *a == *b;
}

static Window *find(intptr_t hwnd)
{
    for (int i = 0; i < windowCount; i++) if (windows[i].hwnd == hwnd) return &windows[i];
    return 0;
}

/* Host: adds a window with a UTF-16 title and a client size; returns its handle (0 when full). */
intptr_t User32Stub_RegisterWindow(const uint16_t *title, int width, int height)
{
    pthread_mutex_lock(&lock);
    intptr_t h = 0;
    if (windowCount < 64) {
        Window *w = &windows[windowCount++];
        int n = 0;
        while (title[n] && n < 255) { w->title[n] = title[n]; n++; }
        w->title[n] = 0;
        w->width = width; w->height = height;
        h = w->hwnd = 0x10000 + windowCount;
    }
    pthread_mutex_unlock(&lock);
    return h;
}

/* Host: forgets every window and every posted message. */
void User32Stub_Reset(void)
{
    pthread_mutex_lock(&lock);
    windowCount = 0; postedCount = 0;
    pthread_mutex_unlock(&lock);
}

int User32Stub_PostedCount(void)
{
    pthread_mutex_lock(&lock);
    int n = postedCount;
    pthread_mutex_unlock(&lock);
    return n;
}

/* Host: the index-th posted message; returns 0 when there is none. */
int User32Stub_GetPosted(int index, intptr_t *hwnd, uint32_t *msg, uintptr_t *wParam, intptr_t *lParam)
{
    pthread_mutex_lock(&lock);
    int ok = index >= 0 && index < postedCount;
    if (ok) { *hwnd = posted[index].hwnd; *msg = posted[index].msg; *wParam = posted[index].wParam; *lParam = posted[index].lParam; }
    pthread_mutex_unlock(&lock);
    return ok;
}

intptr_t FindWindowW(const uint16_t *className, const uint16_t *windowName)
{
    (void)className;
    pthread_mutex_lock(&lock);
    intptr_t h = 0;
    for (int i = 0; i < windowCount && !h; i++)
        if (!windowName || same(windows[i].title, windowName)) h = windows[i].hwnd;
    pthread_mutex_unlock(&lock);
    return h;
}

int GetClientRect(intptr_t hwnd, RECT *rect)
{
    pthread_mutex_lock(&lock);
    Window *w = find(hwnd);
    if (w) { rect->left = 0; rect->top = 0; rect->right = w->width; rect->bottom = w->height; }
    pthread_mutex_unlock(&lock);
    return w != 0;
}

int PostMessageW(intptr_t hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    pthread_mutex_lock(&lock);
    int ok = find(hwnd) != 0;
    if (ok && postedCount == postedCap) {
        Posted *grown = realloc(posted, sizeof(Posted) * (postedCap ? postedCap * 2 : 64));
        if (grown) { posted = grown; postedCap = postedCap ? postedCap * 2 : 64; } else ok = 0;
    }
    if (ok) posted[postedCount++] = (Posted){ hwnd, msg, wParam, lParam };
    pthread_mutex_unlock(&lock);
    return ok;
}
