/* Stand-in host: a plain replacement for the desktop manager's native API (nvapi64.dll) and for the
 * Windows window functions (user32.dll, kernel32.dll) that Interop.dll imports, so that its code can
 * run here. It is not the manager and not Windows. Mono loads this one library for all three names
 * (Interop.dll.config), so they share one state: the plain text file that NVHOST_STATE names, read
 * on each call and written back after each change. Its format is in README.md. Handles are plain
 * numbers from the file; strings go to and from the caller as UTF-16 (uint16_t). */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/syscall.h>

typedef uint16_t WCH;
typedef struct { int32_t left, top, right, bottom; } RECT;

/* The layouts of src/nviewLib/nviewLib.cs, mirrored exactly. */
typedef struct { WCH szWallpaper[260]; uint32_t dwWallpaperMode; int32_t bPerMonWallpaper; } DMDesktopInfo;
typedef struct { uint32_t dwCount; WCH szWallpaper[8][260]; } DMPerMonitorWallpaperData;
typedef struct { uint32_t dwCount; uint32_t dwMonGridID; RECT rc[9]; } DisplayRects;
typedef struct { WCH szName[9][64]; } DisplayNames;
typedef struct { void *hAction; uint32_t hotkey; uint32_t uiMonGridID; WCH szParameter[260]; uint32_t uiParameter; } HotkeyCommand;
typedef struct {
    uint32_t ActionID; int32_t actionType; uint32_t dwParamFlags;
    WCH szIDName[64]; WCH szName[128]; WCH szDescription[260];
} ActionInfo;
#define MAX_APPS 16
typedef struct {
    uint8_t bSet;
    WCH szDescription[260];
    int32_t nSetting[15]; /* bEdgeSnapEnabled .. bModKeysForMaxClick, in the order of PMProfileInfo */
    uint32_t dwAppCount;
    WCH szAppDesktop[MAX_APPS][64];
    WCH szApp[MAX_APPS][260];
    WCH szAppCmdLine[MAX_APPS][260];
    WCH szAppModernPath[MAX_APPS][260];
    RECT rcApp[MAX_APPS];
} PMProfileInfo;

/* The state: one record per line, its fields split at '|'; the first field names its kind. */
#define MAXREC 1024
#define MAXF 16
typedef struct { char *f[MAXF]; int n; } Rec;
static Rec rec[MAXREC];
static int nrec;
static char arena[1 << 20];
static size_t used;

/* Window fields, in the order of a "window" line. */
enum { W_H = 1, W_OWNER, W_PID, W_TID, W_IMAGE, W_RECT, W_TOPMOST, W_MIN, W_MAX, W_MASK, W_MAXRECT };

static char *sdup(const char *s)
{
    size_t len = strlen(s) + 1;
    if (used + len > sizeof arena)
        return "";
    return memcpy(arena + (used += len) - len, s, len);
}

static void load(void)
{
    const char *path = getenv("NVHOST_STATE");
    FILE *fp = path ? fopen(path, "r") : NULL;
    nrec = 0;
    used = 0;
    if (!fp)
        return;
    used = fread(arena, 1, sizeof arena / 2 - 1, fp);
    fclose(fp);
    arena[used++] = '\0';
    for (char *line = arena, *next; line && *line && nrec < MAXREC; line = next) {
        next = strchr(line, '\n');
        if (next)
            *next++ = '\0';
        line[strcspn(line, "\r")] = '\0';
        if (!*line)
            continue;
        Rec *r = &rec[nrec++];
        r->n = 0;
        for (char *f = line; f && r->n < MAXF; ) {
            r->f[r->n++] = f;
            if ((f = strchr(f, '|')))
                *f++ = '\0';
        }
    }
}

static void save(void)
{
    const char *path = getenv("NVHOST_STATE");
    FILE *fp = path ? fopen(path, "w") : NULL;
    if (!fp)
        return;
    for (int i = 0; i < nrec; i++)
        for (int j = 0; j < rec[i].n; j++)
            fprintf(fp, "%s%c", rec[i].f[j], j + 1 < rec[i].n ? '|' : '\n');
    fclose(fp);
}

static const char *str(Rec *r, int i) { return (r && i < r->n) ? r->f[i] : ""; }
static unsigned long num(Rec *r, int i) { return strtoul(str(r, i), NULL, 0); }
static int is(Rec *r, const char *kind) { return strcmp(r->f[0], kind) == 0; }

static void setf(Rec *r, int i, const char *fmt, ...)
{
    char tmp[512];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(tmp, sizeof tmp, fmt, ap);
    va_end(ap);
    while (r->n <= i)
        r->f[r->n++] = "";
    r->f[i] = sdup(tmp);
}

static Rec *add(const char *kind)
{
    if (nrec == MAXREC)
        return NULL;
    Rec *r = &rec[nrec++];
    r->n = 1;
    r->f[0] = sdup(kind);
    return r;
}

static void drop(Rec *r)
{
    int i = r - rec;
    memmove(&rec[i], &rec[i + 1], (nrec - i - 1) * sizeof(Rec));
    nrec--;
}

/* The idx-th record of a kind, or the record of a kind whose first value is the number or text key. */
static Rec *nth(const char *kind, unsigned idx)
{
    for (int i = 0; i < nrec; i++)
        if (is(&rec[i], kind) && idx-- == 0)
            return &rec[i];
    return NULL;
}

static Rec *byNum(const char *kind, unsigned long key)
{
    for (int i = 0; i < nrec; i++)
        if (is(&rec[i], kind) && num(&rec[i], 1) == key)
            return &rec[i];
    return NULL;
}

static Rec *byStr(const char *kind, const char *key)
{
    for (int i = 0; i < nrec; i++)
        if (is(&rec[i], kind) && strcmp(str(&rec[i], 1), key) == 0)
            return &rec[i];
    return NULL;
}

static Rec *win(void *hwnd) { return hwnd ? byNum("window", (uintptr_t)hwnd) : NULL; }

/* The first window line at index i or after it. */
static Rec *winFrom(int i)
{
    for (; i < nrec; i++)
        if (is(&rec[i], "window"))
            return &rec[i];
    return NULL;
}

/* "set|key|value" lines hold the switches and other single values. */
static unsigned long get(const char *key) { return num(byStr("set", key), 2); }

static void put(const char *key, unsigned long value)
{
    Rec *r = byStr("set", key);
    if (!r && (r = add("set")))
        setf(r, 1, "%s", key);
    if (r)
        setf(r, 2, "%lu", value);
}

static RECT rectOf(Rec *r, int i)
{
    RECT rc = { 0, 0, 0, 0 };
    sscanf(str(r, i), "%d %d %d %d", &rc.left, &rc.top, &rc.right, &rc.bottom);
    return rc;
}

static void setRect(Rec *r, int i, RECT rc) { setf(r, i, "%d %d %d %d", rc.left, rc.top, rc.right, rc.bottom); }

static long overlap(RECT a, RECT b)
{
    long w = (a.right < b.right ? a.right : b.right) - (a.left > b.left ? a.left : b.left);
    long h = (a.bottom < b.bottom ? a.bottom : b.bottom) - (a.top > b.top ? a.top : b.top);
    return (w > 0 && h > 0) ? w * h : 0;
}

/* The index of the display that the window overlaps most; the first display if none. */
static unsigned displayOf(Rec *w)
{
    unsigned best = 0;
    long most = 0;
    Rec *d;
    for (unsigned i = 0; (d = nth("display", i)); i++) {
        long o = overlap(rectOf(w, W_RECT), rectOf(d, 1));
        if (o > most) {
            most = o;
            best = i;
        }
    }
    return best;
}

static void wput(WCH *dst, const char *src, int cap)
{
    int i = 0;
    for (; src[i] && i < cap - 1; i++)
        dst[i] = (unsigned char)src[i];
    dst[i] = 0;
}

static void nput(char *dst, const WCH *src, int cap)
{
    int i = 0;
    for (; src && src[i] && i < cap - 1; i++)
        dst[i] = (char)src[i];
    dst[i] = 0;
}

/* Z-order is the order of the window lines, topmost windows first. Moves the window right after
 * the window `after`, or with none to the top of its band. */
static void zmove(Rec *w, Rec *after)
{
    uintptr_t hAfter = after ? num(after, W_H) : 0;
    Rec t = *w;
    drop(w);
    int to = -1, last = -1;
    for (int i = 0; i < nrec; i++) {
        if (!is(&rec[i], "window"))
            continue;
        if (hAfter && num(&rec[i], W_H) == hAfter)
            to = i + 1;
        if (!hAfter && to < 0 && (num(&t, W_TOPMOST) || !num(&rec[i], W_TOPMOST)))
            to = i;
        last = i;
    }
    if (to < 0)
        to = last + 1;
    memmove(&rec[to + 1], &rec[to], (nrec - to) * sizeof(Rec));
    rec[to] = t;
    nrec++;
}

static unsigned long tid(void) { return (unsigned long)syscall(SYS_gettid); }

static Rec *attachment(unsigned long a, unsigned long b)
{
    for (int i = 0; i < nrec; i++)
        if (is(&rec[i], "attach") && ((num(&rec[i], 1) == a && num(&rec[i], 2) == b) ||
                                      (num(&rec[i], 1) == b && num(&rec[i], 2) == a)))
            return &rec[i];
    return NULL;
}

static void toForeground(Rec *w)
{
    put("foreground", num(w, W_H));
    zmove(w, NULL);
}

/* ---- the manager's switches and settings ---- */

uint32_t NVIsHookEnabled(void) { load(); return get("enabled") != 0; }
uint32_t NVEnable(void) { load(); put("enabled", 1); save(); return 0; }
uint32_t NVDisable(void) { load(); put("enabled", 0); save(); return 0; }

/* True when "loaded" reaches the wanted value within the timeout, polled every 10 ms. */
static int waitLoaded(int want, uint32_t ms)
{
    for (uint32_t t = 0;; t += 10) {
        load();
        if ((get("loaded") != 0) == want)
            return 1;
        if (t >= ms)
            return 0;
        usleep(10000);
    }
}

int32_t NVWaitForNViewMain(uint32_t ms) { return waitLoaded(1, ms); }
int32_t NVWaitForNViewMainExit(uint32_t ms) { return waitLoaded(0, ms); }

uint32_t DMGetSetting(int32_t id, uint32_t *value)
{
    char key[32];
    load();
    snprintf(key, sizeof key, "dm%d", id);
    *value = get(key);
    return 0;
}

uint32_t DMSetSetting(int32_t id, uint32_t value)
{
    char key[32];
    load();
    snprintf(key, sizeof key, "dm%d", id);
    put(key, value);
    save();
    return 0;
}

uint32_t NVShowMonGridIDOverlay(int32_t show) { load(); put("overlay", show != 0); save(); return 0; }

/* Saving the grids records how many grid rects were saved. */
uint32_t NVSaveGridsToReg(void)
{
    unsigned long n = 0;
    load();
    for (int i = 0; i < nrec; i++)
        n += is(&rec[i], "grid");
    put("savedgrids", n);
    save();
    return 0;
}

uint32_t NVRegisterNotificationWindow(void *hwnd) { load(); put("notify", (uintptr_t)hwnd); save(); return 0; }

uint32_t NVUnregisterNotificationWindow(void *hwnd)
{
    load();
    if (get("notify") != (uintptr_t)hwnd)
        return 1;
    put("notify", 0);
    save();
    return 0;
}

uint32_t HKEnable(int32_t on) { load(); put("hotkeys", on != 0); save(); return 0; }

/* ---- desktops and displays ---- */

uint32_t DMEnumDesktops(uint32_t idx, uint32_t *hDesktop, WCH *szName)
{
    load();
    Rec *d = nth("desktop", idx);
    if (!d)
        return 1;
    *hDesktop = num(d, 1);
    wput(szName, str(d, 2), 260);
    return 0;
}

uint32_t DMGetDesktopInfo(uint32_t hDesktop, DMDesktopInfo *info)
{
    load();
    Rec *d = byNum("desktop", hDesktop);
    if (!d)
        return 1;
    memset(info, 0, sizeof *info);
    wput(info->szWallpaper, str(d, 3), 260);
    info->dwWallpaperMode = num(d, 4);
    info->bPerMonWallpaper = num(d, 5);
    return 0;
}

uint32_t DMGetPerMonWallpapers(uint32_t hDesktop, DMPerMonitorWallpaperData *data)
{
    load();
    Rec *d = byNum("desktop", hDesktop);
    if (!d)
        return 1;
    memset(data, 0, sizeof *data);
    for (const char *p = str(d, 6); *p && data->dwCount < 8; ) {
        char one[260];
        size_t len = strcspn(p, ";");
        snprintf(one, sizeof one, "%.*s", (int)len, p);
        wput(data->szWallpaper[data->dwCount++], one, 260);
        p += len + (p[len] != 0);
    }
    return 0;
}

uint32_t DMGetCurrentDesktop(uint32_t *hDesktop) { load(); *hDesktop = get("current"); return 0; }
uint32_t DMGetDefaultDesktop(uint32_t *hDesktop) { load(); *hDesktop = get("default"); return 0; }

uint32_t DMSetCurrentDesktop(uint32_t hDesktop)
{
    load();
    if (!byNum("desktop", hDesktop))
        return 1;
    put("current", hDesktop);
    save();
    return 0;
}

/* The default desktop stays. A removed desktop's grids go with it; windows left on no desktop move
 * to the default one, and so does the current desktop. */
uint32_t DMRemoveDesktop(uint32_t hDesktop)
{
    load();
    Rec *d = byNum("desktop", hDesktop);
    if (!d || hDesktop == get("default"))
        return 1;
    drop(d);
    for (int i = nrec - 1; i >= 0; i--) {
        if (is(&rec[i], "grid") && num(&rec[i], 1) == hDesktop)
            drop(&rec[i]);
        else if (is(&rec[i], "window") && (num(&rec[i], W_MASK) & hDesktop)
                 && num(&rec[i], W_MASK) != 0xFFFFFFFF) {
            unsigned long mask = num(&rec[i], W_MASK) & ~(unsigned long)hDesktop;
            setf(&rec[i], W_MASK, "0x%lx", mask ? mask : get("default"));
        }
    }
    if (get("current") == hDesktop)
        put("current", get("default"));
    save();
    return 0;
}

uint32_t DMMoveToDesktop(void *hwnd, uint32_t hDesktop, int32_t mode)
{
    load();
    Rec *w = win(hwnd);
    if (!w || !byNum("desktop", hDesktop))
        return 1;
    setf(w, W_MASK, "0x%x", hDesktop);
    save();
    return 0;
}

uint32_t DMGetDesktopMask(void *hwnd) { load(); return num(win(hwnd), W_MASK); }

uint32_t NVGetNumDisplays(void)
{
    uint32_t n = 0;
    load();
    while (nth("display", n))
        n++;
    return n;
}

uint32_t NVGetDisplayRects(int32_t idx, DisplayRects *rects, DisplayNames *names)
{
    load();
    Rec *d = nth("display", idx);
    if (!d)
        return 1;
    memset(rects, 0, sizeof *rects);
    memset(names, 0, sizeof *names);
    rects->dwCount = 2;
    rects->rc[0] = rectOf(d, 1);
    rects->rc[1] = rectOf(d, 2);
    rects->dwMonGridID = num(d, 5);
    wput(names->szName[0], str(d, 3), 64);
    wput(names->szName[1], str(d, 4), 64);
    return 0;
}

uint32_t DMGetGrids(uint32_t hDesktop, uint32_t display, DisplayRects *rects, DisplayNames *names)
{
    load();
    if (!byNum("desktop", hDesktop) || !nth("display", display))
        return 1;
    memset(rects, 0, sizeof *rects);
    memset(names, 0, sizeof *names);
    for (int i = 0; i < nrec && rects->dwCount < 9; i++)
        if (is(&rec[i], "grid") && num(&rec[i], 1) == hDesktop && num(&rec[i], 2) == display) {
            rects->rc[rects->dwCount] = rectOf(&rec[i], 3);
            wput(names->szName[rects->dwCount++], str(&rec[i], 4), 64);
        }
    return 0;
}

/* ---- windows ---- */

void *FindWindowExW(void *parent, void *after, const WCH *cls, const WCH *title)
{
    load();
    Rec *w = win(after);
    if (after && !w)
        return NULL;
    return (void *)(uintptr_t)num(winFrom(w ? w - rec + 1 : 0), W_H);
}

int32_t GetWindowRect(void *hwnd, RECT *rc)
{
    load();
    Rec *w = win(hwnd);
    if (!w)
        return 0;
    *rc = rectOf(w, W_RECT);
    return 1;
}

uint32_t GetWindowThreadProcessId(void *hwnd, uint32_t *pid)
{
    load();
    Rec *w = win(hwnd);
    if (pid)
        *pid = num(w, W_PID);
    return num(w, W_TID);
}

int32_t SetWindowPos(void *hwnd, void *after, int32_t x, int32_t y, int32_t cx, int32_t cy, uint32_t flags)
{
    load();
    Rec *w = win(hwnd);
    if (!w)
        return 0;
    RECT rc = rectOf(w, W_RECT);
    if (!(flags & 0x2)) { /* SWP_NOMOVE */
        rc.right += x - rc.left;
        rc.bottom += y - rc.top;
        rc.left = x;
        rc.top = y;
    }
    if (!(flags & 0x1)) { /* SWP_NOSIZE */
        rc.right = rc.left + cx;
        rc.bottom = rc.top + cy;
    }
    setRect(w, W_RECT, rc);
    if (!(flags & 0x4)) { /* SWP_NOZORDER */
        if ((intptr_t)after == -1) { /* HWND_TOPMOST */
            setf(w, W_TOPMOST, "1");
            zmove(w, NULL);
        } else if ((intptr_t)after == -2) { /* HWND_NOTOPMOST: out of the band, to the top of the rest */
            if (num(w, W_TOPMOST)) {
                setf(w, W_TOPMOST, "0");
                zmove(w, NULL);
            }
        } else if (after != hwnd) {
            zmove(w, win(after));
        }
    }
    save();
    return 1;
}

/* WM_SYSCOMMAND with SC_MAXIMIZE: maximized to its display's work area. */
int64_t SendMessageW(void *hwnd, uint32_t msg, uint64_t wParam, int64_t lParam)
{
    load();
    Rec *w = win(hwnd);
    if (!w || msg != 0x0112 || (wParam & 0xFFF0) != 0xF030)
        return 0;
    setRect(w, W_RECT, rectOf(nth("display", displayOf(w)), 2));
    setf(w, W_MAX, "1");
    setf(w, W_MIN, "0");
    save();
    return 0;
}

int32_t IsIconic(void *hwnd) { load(); return num(win(hwnd), W_MIN) != 0; }

/* SW_RESTORE: neither minimized nor maximized. */
int32_t ShowWindow(void *hwnd, int32_t cmd)
{
    load();
    Rec *w = win(hwnd);
    if (!w)
        return 0;
    if (cmd == 9) {
        setf(w, W_MIN, "0");
        setf(w, W_MAX, "0");
        save();
    }
    return 1;
}

int64_t GetWindowLongPtrW(void *hwnd, int32_t index)
{
    load();
    return (index == -20 && num(win(hwnd), W_TOPMOST)) ? 0x8 : 0; /* GWL_EXSTYLE: WS_EX_TOPMOST */
}

void *GetWindow(void *hwnd, uint32_t cmd)
{
    load();
    Rec *w = win(hwnd);
    if (!w)
        return NULL;
    if (cmd == 4) /* GW_OWNER */
        return (void *)(uintptr_t)num(w, W_OWNER);
    if (cmd == 2) /* GW_HWNDNEXT */
        return (void *)(uintptr_t)num(winFrom(w - rec + 1), W_H);
    return NULL;
}

/* GA_ROOTOWNER: the end of the owner chain. */
void *GetAncestor(void *hwnd, uint32_t flags)
{
    load();
    Rec *w = win(hwnd);
    for (int hops = 0; w && num(w, W_OWNER) && win((void *)(uintptr_t)num(w, W_OWNER)) && hops < MAXREC; hops++)
        w = win((void *)(uintptr_t)num(w, W_OWNER));
    return w ? (void *)(uintptr_t)num(w, W_H) : NULL;
}

void *GetForegroundWindow(void) { load(); return (void *)(uintptr_t)get("foreground"); }

/* With "fglock" set, a thread may take the foreground only from a window of its own thread or of
 * a thread whose input it has attached. */
int32_t SetForegroundWindow(void *hwnd)
{
    load();
    Rec *w = win(hwnd);
    Rec *fore = win((void *)(uintptr_t)get("foreground"));
    if (!w)
        return 0;
    if (get("fglock") && fore && num(fore, W_TID) != tid() && !attachment(tid(), num(fore, W_TID)))
        return 0;
    toForeground(w);
    save();
    return 1;
}

void NVSetForegroundWindow(void *hwnd)
{
    load();
    Rec *w = win(hwnd);
    if (w) {
        toForeground(w);
        save();
    }
}

void *SetFocus(void *hwnd)
{
    load();
    void *prev = (void *)(uintptr_t)get("focus");
    put("focus", (uintptr_t)hwnd);
    save();
    return prev;
}

int32_t BringWindowToTop(void *hwnd)
{
    load();
    Rec *w = win(hwnd);
    if (!w)
        return 0;
    zmove(w, NULL);
    save();
    return 1;
}

int32_t AttachThreadInput(uint32_t idAttach, uint32_t idAttachTo, int32_t attach)
{
    load();
    Rec *a = attachment(idAttach, idAttachTo);
    if (attach && !a && (a = add("attach"))) {
        setf(a, 1, "%u", idAttach);
        setf(a, 2, "%u", idAttachTo);
    } else if (!attach && a) {
        drop(a);
    }
    save();
    return 1;
}

uint32_t GetCurrentThreadId(void) { return (uint32_t)tid(); }

/* ---- the manager's window placement ---- */

void NVMaxToDesktop(void *hwnd)
{
    load();
    Rec *w = win(hwnd);
    if (w) {
        setRect(w, W_RECT, rectOf(nth("display", displayOf(w)), 2));
        save();
    }
}

/* To the grid rect of the current desktop, on the window's display, that the window overlaps most. */
void NVMaxToOverlapGrid(void *hwnd)
{
    load();
    Rec *w = win(hwnd), *best = NULL;
    if (!w)
        return;
    unsigned display = displayOf(w);
    unsigned long current = get("current");
    long most = -1;
    for (int i = 0; i < nrec; i++) {
        if (!is(&rec[i], "grid") || num(&rec[i], 1) != current || num(&rec[i], 2) != display)
            continue;
        long o = overlap(rectOf(w, W_RECT), rectOf(&rec[i], 3));
        if (o > most) {
            most = o;
            best = &rec[i];
        }
    }
    if (best) {
        setRect(w, W_RECT, rectOf(best, 3));
        save();
    }
}

void NVSetNVMaxStatus(void *hwnd)
{
    load();
    Rec *w = win(hwnd);
    if (w) {
        setRect(w, W_MAXRECT, rectOf(w, W_RECT));
        save();
    }
}

/* ---- processes: a process is known by the windows that carry its id, its handle is the id ---- */

static Rec *procWin(uintptr_t pid)
{
    for (int i = 0; i < nrec; i++)
        if (pid && is(&rec[i], "window") && num(&rec[i], W_PID) == pid)
            return &rec[i];
    return NULL;
}

void *OpenProcess(uint32_t access, int32_t inherit, uint32_t pid)
{
    load();
    return procWin(pid) ? (void *)(uintptr_t)pid : NULL;
}

int32_t QueryFullProcessImageNameW(void *hProcess, uint32_t flags, WCH *buf, uint32_t *size)
{
    load();
    Rec *w = procWin((uintptr_t)hProcess);
    uint32_t len = strlen(str(w, W_IMAGE));
    if (!w || len + 1 > *size)
        return 0;
    wput(buf, str(w, W_IMAGE), len + 1);
    *size = len;
    return 1;
}

int32_t CloseHandle(void *handle) { return handle != NULL; }

/* ---- profiles and hotkeys ---- */

uint32_t PMEnum(uint32_t idx, WCH *szName)
{
    load();
    Rec *p = nth("profile", idx);
    if (!p)
        return 1;
    wput(szName, str(p, 1), 260);
    return 0;
}

uint32_t PMGetProfileInfoEx(const WCH *szName, PMProfileInfo *info)
{
    char name[260];
    load();
    nput(name, szName, sizeof name);
    Rec *p = byStr("profile", name);
    if (!p)
        return 1;
    memset(info, 0, sizeof *info);
    info->bSet = num(p, 2) != 0;
    wput(info->szDescription, str(p, 3), 260);
    char *s = (char *)str(p, 4);
    for (int i = 0; i < 15; i++)
        info->nSetting[i] = strtol(s, &s, 0);
    for (int i = 0; i < nrec && info->dwAppCount < MAX_APPS; i++)
        if (is(&rec[i], "app") && strcmp(str(&rec[i], 1), name) == 0) {
            uint32_t n = info->dwAppCount++;
            wput(info->szAppDesktop[n], str(&rec[i], 2), 64);
            wput(info->szApp[n], str(&rec[i], 3), 260);
            wput(info->szAppCmdLine[n], str(&rec[i], 4), 260);
            wput(info->szAppModernPath[n], str(&rec[i], 5), 260);
            info->rcApp[n] = rectOf(&rec[i], 6);
        }
    return 0;
}

uint32_t HKEnumCommands(uint32_t idx, void **hCommand, HotkeyCommand *command)
{
    load();
    Rec *h = nth("hotkey", idx);
    if (!h)
        return 1;
    *hCommand = (void *)(uintptr_t)num(h, 1);
    memset(command, 0, sizeof *command);
    command->hAction = (void *)(uintptr_t)num(h, 2);
    command->hotkey = num(h, 3);
    command->uiMonGridID = num(h, 4);
    wput(command->szParameter, str(h, 5), 260);
    command->uiParameter = num(h, 6);
    return 0;
}

uint32_t HKGetAction(void *hCommand, ActionInfo *info)
{
    load();
    Rec *h = byNum("hotkey", (uintptr_t)hCommand);
    Rec *a = h ? byNum("action", num(h, 2)) : NULL;
    if (!a)
        return 1;
    memset(info, 0, sizeof *info);
    info->ActionID = num(a, 2);
    wput(info->szIDName, str(a, 3), 64);
    info->actionType = num(a, 4);
    info->dwParamFlags = num(a, 5);
    wput(info->szName, str(a, 6), 128);
    wput(info->szDescription, str(a, 7), 260);
    return 0;
}

uint32_t HKRemove(void *hCommand)
{
    load();
    Rec *h = byNum("hotkey", (uintptr_t)hCommand);
    if (!h)
        return 1;
    drop(h);
    save();
    return 0;
}
