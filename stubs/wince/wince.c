/*
 * Stand-in for Windows CE (coredll.dll) and the board-support DLLs of the instrument, for runs
 * under Mono on Linux. build.sh builds it into bin/libwince.so and links it there under the names
 * Mono probes for each [DllImport] (libcoredll.so for "coredll.dll", libSuperSverkerHW.so ...).
 *
 * - Events and message queues live in this process; a handle is a small number. Named events and
 *   queues are shared by name, the reader and writer handles of one queue name share one queue.
 * - The registry calls go through Mono's own Microsoft.Win32.Registry (MONO_REGISTRY_PATH), so
 *   values written by either side are read by the other.
 * - OEM info answers "Congatec QMX6"; the image timestamp is this library's file time.
 * - The power button and power loss drivers signal the named events "PowerButtonEvent" and
 *   "PowerLossEvent" (named in the registry under HKLM\Drivers\BuiltIn, as LowLevel.Power reads
 *   them). A file named after a named event, put into $WINCE_DIR/events (default
 *   /tmp/wince-<uid>), is removed and releases the next wait on that event: that is how a run
 *   presses the power button. SetSystemPowerState(POWER_STATE_OFF) ends the process.
 * - SetLocalTime keeps the device clock as an offset to the host clock in $WINCE_DIR/clock.
 * - TouchCalibrate keeps the touch driver's calibration points in the registry, as the pointer
 *   (the host's mouse) reads them.
 * - SuperSverkerHW.dll: GPIO pins are files $WINCE_DIR/gpio/<pin>, the EEPROM is $WINCE_DIR/eeprom,
 *   and knob steps written into $WINCE_DIR/knob go as key presses to the capturing window.
 * - i2csdk.dll and PInvoke.dll: I2C buses of register devices.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <time.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint32_t HANDLE;

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_ALREADY_EXISTS 183
#define ERROR_MORE_DATA 234
#define ERROR_TIMEOUT 1460
#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 0x102
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu

/* ---------------------------------------------------------------- last error */

static __thread DWORD last_error;

/* Mono reads errno after a [DllImport(SetLastError = true)] call. */
static void set_error(DWORD code)
{
    last_error = code;
    errno = (int)code;
}

DWORD GetLastError(void) { return last_error; }
void SetLastError(DWORD code) { set_error(code); }

/* ---------------------------------------------------------------- state dir */

static const char *state_dir(void)
{
    static char dir[1024];
    if (!dir[0]) {
        const char *env = getenv("WINCE_DIR");
        if (env && *env) snprintf(dir, sizeof dir, "%s", env);
        else snprintf(dir, sizeof dir, "/tmp/wince-%u", (unsigned)getuid());
    }
    return dir;
}

/* ---------------------------------------------------------------- handles */

enum { H_FREE, H_EVENT, H_QUEUE, H_KEY };

typedef struct event {
    char *name;
    int manual, set, refs;
    int pressed; /* set from outside: released by the next wait, then cleared */
    struct event *next;
} event_t;

typedef struct msg {
    struct msg *next;
    DWORD len, flags;
    unsigned char data[];
} msg_t;

typedef struct queue {
    char *name;
    DWORD max_msgs, max_size, count;
    msg_t *head, *tail, *alert;
    int refs;
    struct queue *next;
} queue_t;

typedef struct {
    int type;
    void *obj;
    int read;          /* queue: read access */
    uint32_t gchandle; /* registry key: Mono GC handle of the RegistryKey */
} handle_t;

#define MAX_HANDLES 4096
static handle_t handles[MAX_HANDLES];
static event_t *events;
static queue_t *queues;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static void init_cond(void)
{
    pthread_condattr_t a;
    pthread_condattr_init(&a);
    pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
    pthread_cond_init(&changed, &a);
}

static void lock_all(void)
{
    pthread_once(&once, init_cond);
    pthread_mutex_lock(&lock);
}

static void unlock_all(void) { pthread_mutex_unlock(&lock); }

/* Handle values are 4, 8, 12 ...: never 0 and never -1. Call with the lock held. */
static HANDLE new_handle(int type, void *obj)
{
    for (int i = 0; i < MAX_HANDLES; i++)
        if (handles[i].type == H_FREE) {
            handles[i].type = type;
            handles[i].obj = obj;
            handles[i].read = 0;
            handles[i].gchandle = 0;
            return (HANDLE)((i + 1) * 4);
        }
    return 0;
}

static handle_t *get_handle(HANDLE h, int type)
{
    uint32_t i = h / 4 - 1;
    if (h % 4 || i >= MAX_HANDLES || handles[i].type == H_FREE) return NULL;
    if (type != H_FREE && handles[i].type != type) return NULL;
    return &handles[i];
}

static void release_event(event_t *e)
{
    if (--e->refs) return;
    for (event_t **p = &events; *p; p = &(*p)->next)
        if (*p == e) { *p = e->next; break; }
    free(e->name);
    free(e);
}

static void release_queue(queue_t *q)
{
    if (--q->refs) return;
    for (queue_t **p = &queues; *p; p = &(*p)->next)
        if (*p == q) { *p = q->next; break; }
    while (q->head) { msg_t *m = q->head; q->head = m->next; free(m); }
    free(q->alert);
    free(q->name);
    free(q);
}

static void close_key(handle_t *h);

static BOOL close_handle(HANDLE hh, int type)
{
    lock_all();
    handle_t *h = get_handle(hh, type);
    if (!h) { unlock_all(); set_error(ERROR_INVALID_HANDLE); return 0; }
    if (h->type == H_EVENT) release_event(h->obj);
    else if (h->type == H_QUEUE) release_queue(h->obj);
    else if (h->type == H_KEY) { unlock_all(); close_key(h); lock_all(); }
    h->type = H_FREE;
    pthread_cond_broadcast(&changed);
    unlock_all();
    return 1;
}

BOOL CloseHandle(HANDLE h) { return close_handle(h, H_FREE); }

/* ---------------------------------------------------------------- waits */

static int signalled(handle_t *h)
{
    if (h->type == H_EVENT) return ((event_t *)h->obj)->set || ((event_t *)h->obj)->pressed;
    if (h->type == H_QUEUE) {
        queue_t *q = h->obj;
        if (h->read) return q->head || q->alert;
        return q->max_msgs == 0 || q->count < q->max_msgs;
    }
    return 0;
}

static void deadline_after(struct timespec *t, DWORD ms)
{
    clock_gettime(CLOCK_MONOTONIC, t);
    t->tv_sec += ms / 1000;
    t->tv_nsec += (long)(ms % 1000) * 1000000L;
    if (t->tv_nsec >= 1000000000L) { t->tv_sec++; t->tv_nsec -= 1000000000L; }
}

/* Waits with the lock held until cond() is true; returns 0 on timeout. */
static int wait_until(int (*cond)(void *), void *arg, DWORD ms)
{
    struct timespec t;
    if (ms != INFINITE) deadline_after(&t, ms);
    while (!cond(arg)) {
        if (ms == 0) return 0;
        if (ms == INFINITE) pthread_cond_wait(&changed, &lock);
        else if (pthread_cond_timedwait(&changed, &lock, &t) == ETIMEDOUT) return cond(arg);
    }
    return 1;
}

typedef struct { DWORD n; const HANDLE *hs; int bad; DWORD index; } waitset_t;

static int any_signalled(void *arg)
{
    waitset_t *w = arg;
    for (DWORD i = 0; i < w->n; i++) {
        handle_t *h = get_handle(w->hs[i], H_FREE);
        if (!h) { w->bad = 1; return 1; }
        if (signalled(h)) { w->index = i; return 1; }
    }
    return 0;
}

/* Windows CE has no wait-all: bWaitAll must be FALSE. */
DWORD WaitForMultipleObjects(DWORD n, const HANDLE *hs, BOOL wait_all, DWORD ms)
{
    if (wait_all || n == 0 || n > 64 || !hs) { set_error(ERROR_INVALID_PARAMETER); return WAIT_FAILED; }
    waitset_t w = { n, hs, 0, 0 };
    lock_all();
    if (!wait_until(any_signalled, &w, ms)) { unlock_all(); return WAIT_TIMEOUT; }
    if (w.bad) { unlock_all(); set_error(ERROR_INVALID_HANDLE); return WAIT_FAILED; }
    handle_t *h = get_handle(hs[w.index], H_FREE);
    if (h->type == H_EVENT) {
        event_t *e = h->obj;
        if (e->pressed) e->pressed = 0;
        else if (!e->manual) e->set = 0;
    }
    unlock_all();
    return WAIT_OBJECT_0 + w.index;
}

DWORD WaitForSingleObject(HANDLE h, DWORD ms) { return WaitForMultipleObjects(1, &h, 0, ms); }

/* ---------------------------------------------------------------- events */

static event_t *find_event(const char *name)
{
    for (event_t *e = events; e; e = e->next)
        if (e->name && strcmp(e->name, name) == 0) return e;
    return NULL;
}

static void start_watcher(void);
static HANDLE knob_window;
BOOL PostMessage(HANDLE hwnd, DWORD msg, DWORD wparam, DWORD lparam);
extern void *mono_get_root_domain(void);
extern void *mono_thread_attach(void *domain);
extern void mono_thread_detach(void *thread);

/* A number of knob steps written into $WINCE_DIR/knob (positive forward, negative backward) is
 * posted to the window that captured the knob as presses of key 146 or 147, by the process
 * that has such a window. */
static void turn_knob(void)
{
    char path[1200];
    int steps = 0;
    lock_all();
    HANDLE w = knob_window;
    unlock_all();
    if (!w) return; /* left for a process whose window has the knob */
    snprintf(path, sizeof path, "%s/knob", state_dir());
    FILE *f = fopen(path, "r");
    if (!f) return;
    int got = fscanf(f, "%d", &steps);
    fclose(f);
    if (got != 1) return; /* not written yet */
    unlink(path);
    if (!steps) return;
    /* Attached to Mono only while posting, so that it does not hold the process at its exit. */
    void *thread = mono_thread_attach(mono_get_root_domain());
    for (int i = 0; i < abs(steps); i++) {
        PostMessage(w, 0x100, steps > 0 ? 146 : 147, 0);
        PostMessage(w, 0x101, steps > 0 ? 146 : 147, 0);
    }
    mono_thread_detach(thread);
}

HANDLE CreateEvent(void *sa, BOOL manual, BOOL initial, const char *name)
{
    (void)sa;
    lock_all();
    event_t *e = name ? find_event(name) : NULL;
    DWORD err = ERROR_SUCCESS;
    if (e) err = ERROR_ALREADY_EXISTS;
    else {
        e = calloc(1, sizeof *e);
        e->name = name ? strdup(name) : NULL;
        e->manual = manual;
        e->set = initial;
        e->next = events;
        events = e;
    }
    e->refs++;
    HANDLE h = new_handle(H_EVENT, e);
    if (!h) { release_event(e); err = ERROR_INVALID_HANDLE; }
    unlock_all();
    if (name) start_watcher();
    set_error(err);
    return h;
}

#define EVENT_PULSE 1
#define EVENT_RESET 2
#define EVENT_SET 3

BOOL EventModify(HANDLE hh, DWORD func)
{
    lock_all();
    handle_t *h = get_handle(hh, H_EVENT);
    if (!h || func < EVENT_PULSE || func > EVENT_SET) {
        unlock_all();
        set_error(h ? ERROR_INVALID_PARAMETER : ERROR_INVALID_HANDLE);
        return 0;
    }
    event_t *e = h->obj;
    e->set = func != EVENT_RESET;
    pthread_cond_broadcast(&changed);
    if (func == EVENT_PULSE) {
        /* Let the waiters that are already waiting run before the event is reset. */
        unlock_all();
        usleep(1000);
        lock_all();
        e->set = 0;
    }
    unlock_all();
    return 1;
}

/* Watches $WINCE_DIR/events: a file named after a named event is removed and releases the next
 * wait on that event once, as a button press pulses its event. */
static void *watch_events(void *arg)
{
    (void)arg;
    char path[1200], file[1500];
    snprintf(path, sizeof path, "%s/events", state_dir());
    for (;;) {
        DIR *d = opendir(path);
        if (d) {
            struct dirent *de;
            while ((de = readdir(d))) {
                if (de->d_name[0] == '.') continue;
                lock_all();
                event_t *e = find_event(de->d_name);
                if (e) {
                    e->pressed = 1;
                    pthread_cond_broadcast(&changed);
                }
                unlock_all();
                if (e) {
                    snprintf(file, sizeof file, "%s/%s", path, de->d_name);
                    unlink(file);
                }
            }
            closedir(d);
        }
        turn_knob();
        usleep(100000);
    }
    return NULL;
}

static void start_thread(void)
{
    char path[1200];
    mkdir(state_dir(), 0777);
    snprintf(path, sizeof path, "%s/events", state_dir());
    mkdir(path, 0777);

    pthread_t t;
    pthread_attr_t a;
    pthread_attr_init(&a);
    pthread_attr_setdetachstate(&a, PTHREAD_CREATE_DETACHED);
    pthread_create(&t, &a, watch_events, NULL);
}

static void start_watcher(void)
{
    static pthread_once_t started = PTHREAD_ONCE_INIT;
    pthread_once(&started, start_thread);
}

/* The power button and power loss drivers of the image name their events under
 * HKEY_LOCAL_MACHINE\Drivers\BuiltIn; they are laid into Mono's registry folder (whose key
 * folders Mono names in lower case) when this library loads, unless there already. */
static void builtin_driver(const char *reg, const char *driver, const char *event)
{
    char path[1200];
    const char *parts[] = { "LocalMachine", "drivers", "builtin", driver };
    snprintf(path, sizeof path, "%s", reg);
    for (int i = 0; i < 4; i++) {
        mkdir(path, 0777);
        snprintf(path + strlen(path), sizeof path - strlen(path), "/%s", parts[i]);
    }
    mkdir(path, 0777);
    strncat(path, "/values.xml", sizeof path - strlen(path) - 1);
    if (access(path, F_OK) == 0) return;
    FILE *f = fopen(path, "w");
    if (!f) return;
    fprintf(f, "<values>\n<value name=\"NamedEvent\" type=\"string\">%s</value>\n</values>\n", event);
    fclose(f);
}

__attribute__((constructor)) static void builtin_drivers(void)
{
    const char *reg = getenv("MONO_REGISTRY_PATH");
    if (!reg || !*reg) return;
    builtin_driver(reg, "powerbutton", "PowerButtonEvent");
    builtin_driver(reg, "powerloss", "PowerLossEvent");
}

/* ---------------------------------------------------------------- message queues */

typedef struct {
    DWORD dwSize, dwFlags, dwMaxMessages, cbMaxMessage;
    BOOL bReadAccess;
} MSGQUEUEOPTIONS;

#define MSGQUEUE_MSGALERT 1

HANDLE CreateMsgQueue(const char *name, const MSGQUEUEOPTIONS *o)
{
    if (!o || o->dwSize != sizeof *o || o->cbMaxMessage == 0) { set_error(ERROR_INVALID_PARAMETER); return 0; }
    lock_all();
    queue_t *q = NULL;
    if (name)
        for (q = queues; q && strcmp(q->name, name); q = q->next) ;
    DWORD err = q ? ERROR_ALREADY_EXISTS : ERROR_SUCCESS;
    if (!q) {
        q = calloc(1, sizeof *q);
        q->name = name ? strdup(name) : NULL;
        q->max_msgs = o->dwMaxMessages;
        q->max_size = o->cbMaxMessage;
        if (name) { q->next = queues; queues = q; }
    }
    q->refs++;
    HANDLE h = new_handle(H_QUEUE, q);
    if (h) get_handle(h, H_QUEUE)->read = o->bReadAccess != 0;
    else { release_queue(q); err = ERROR_INVALID_HANDLE; }
    unlock_all();
    set_error(err);
    return h;
}

BOOL CloseMsgQueue(HANDLE h) { return close_handle(h, H_QUEUE); }

static int has_message(void *arg) { queue_t *q = arg; return q->head || q->alert; }
static int has_room(void *arg) { queue_t *q = arg; return q->max_msgs == 0 || q->count < q->max_msgs; }

/* A handle is looked up again after each wait: it may have been closed meanwhile. */
BOOL ReadMsgQueue(HANDLE hh, void *buf, DWORD size, DWORD *read, DWORD ms, DWORD *flags)
{
    lock_all();
    handle_t *h = get_handle(hh, H_QUEUE);
    if (!h || !h->read) { unlock_all(); set_error(h ? ERROR_ACCESS_DENIED : ERROR_INVALID_HANDLE); return 0; }
    queue_t *q = h->obj;
    q->refs++;
    int got = wait_until(has_message, q, ms);
    msg_t *m = NULL;
    if (got) {
        if (q->alert) { m = q->alert; q->alert = NULL; }
        else { m = q->head; q->head = m->next; if (!q->head) q->tail = NULL; q->count--; }
        pthread_cond_broadcast(&changed);
    }
    release_queue(q);
    unlock_all();
    if (!m) { set_error(ERROR_TIMEOUT); return 0; }
    /* A message longer than the buffer is dropped, as on Windows CE. */
    if (m->len > size) { free(m); set_error(ERROR_INSUFFICIENT_BUFFER); return 0; }
    memcpy(buf, m->data, m->len);
    if (read) *read = m->len;
    if (flags) *flags = m->flags;
    free(m);
    return 1;
}

BOOL WriteMsgQueue(HANDLE hh, const void *buf, DWORD size, DWORD ms, DWORD flags)
{
    lock_all();
    handle_t *h = get_handle(hh, H_QUEUE);
    if (!h || h->read) { unlock_all(); set_error(h ? ERROR_ACCESS_DENIED : ERROR_INVALID_HANDLE); return 0; }
    queue_t *q = h->obj;
    if (size > q->max_size) { unlock_all(); set_error(ERROR_INSUFFICIENT_BUFFER); return 0; }
    msg_t *m = malloc(sizeof *m + size);
    m->next = NULL;
    m->len = size;
    m->flags = flags & MSGQUEUE_MSGALERT;
    memcpy(m->data, buf, size);
    if (m->flags) {
        /* One alert slot per queue, read before the other messages; a new alert replaces it. */
        free(q->alert);
        q->alert = m;
    } else {
        q->refs++;
        int room = wait_until(has_room, q, ms);
        if (room) {
            if (q->tail) q->tail->next = m; else q->head = m;
            q->tail = m;
            q->count++;
        }
        release_queue(q);
        if (!room) { unlock_all(); free(m); set_error(ERROR_TIMEOUT); return 0; }
    }
    pthread_cond_broadcast(&changed);
    unlock_all();
    return 1;
}

/* ---------------------------------------------------------------- platform */

#define SPI_GETOEMINFO 0x0102
#define OEM_INFO "Congatec QMX6"

BOOL SystemParametersInfo(DWORD action, DWORD param, char *buf, DWORD winini)
{
    (void)winini;
    if (action != SPI_GETOEMINFO || !buf) { set_error(ERROR_INVALID_PARAMETER); return 0; }
    if (param <= strlen(OEM_INFO)) { set_error(ERROR_INSUFFICIENT_BUFFER); return 0; }
    strcpy(buf, OEM_INFO);
    return 1;
}

#define IOCTL_HAL_GET_IMAGE_TIMESTAMP 0x010120D0

/* The image timestamp is the build time of this library, as UTF-16 with its NUL. */
BOOL KernelIoControl(DWORD code, void *in, DWORD in_size, void *out, DWORD out_size, DWORD *returned)
{
    (void)in; (void)in_size;
    if (code != IOCTL_HAL_GET_IMAGE_TIMESTAMP) { set_error(ERROR_NOT_SUPPORTED); return 0; }
    Dl_info info;
    struct stat st;
    if (!dladdr((void *)KernelIoControl, &info) || stat(info.dli_fname, &st)) { set_error(ERROR_FILE_NOT_FOUND); return 0; }
    char text[64];
    strftime(text, sizeof text, "%Y-%m-%d %H:%M:%S", localtime(&st.st_mtime));
    DWORD n = (DWORD)strlen(text) + 1;
    if (!out || out_size < n * 2) { set_error(ERROR_INSUFFICIENT_BUFFER); return 0; }
    uint16_t *w = out;
    for (DWORD i = 0; i < n; i++) w[i] = (unsigned char)text[i];
    if (returned) *returned = n * 2;
    return 1;
}

#define POWER_STATE_OFF 0x00020000

/* Power off: the child processes get SIGTERM and this process ends, as when the power is cut. */
DWORD SetSystemPowerState(const char *state, DWORD flags, DWORD options)
{
    (void)options;
    if (!(flags & POWER_STATE_OFF) && !(state && strcmp(state, "off") == 0)) return ERROR_INVALID_PARAMETER;
    DIR *d = opendir("/proc");
    struct dirent *de;
    while (d && (de = readdir(d))) {
        char path[300], buf[512];
        int pid = atoi(de->d_name), ppid = 0;
        if (pid <= 0) continue;
        snprintf(path, sizeof path, "/proc/%d/stat", pid);
        FILE *f = fopen(path, "r");
        if (!f) continue;
        size_t n = fread(buf, 1, sizeof buf - 1, f);
        fclose(f);
        buf[n] = 0;
        char *p = strrchr(buf, ')');
        if (p && sscanf(p + 1, " %*c %d", &ppid) == 1 && ppid == getpid()) kill(pid, SIGTERM);
    }
    if (d) closedir(d);
    fprintf(stderr, "wince: power off\n");
    _exit(0);
}

/* ---------------------------------------------------------------- local time */

typedef struct {
    uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

/* Milliseconds the device clock runs ahead of the host clock, kept in $WINCE_DIR/clock. */
static long long clock_offset(void)
{
    char path[1200];
    long long off = 0;
    snprintf(path, sizeof path, "%s/clock", state_dir());
    FILE *f = fopen(path, "r");
    if (f) { if (fscanf(f, "%lld", &off) != 1) off = 0; fclose(f); }
    return off;
}

static long long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_REALTIME, &t);
    return (long long)t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

void GetLocalTime(SYSTEMTIME *st)
{
    long long ms = now_ms() + clock_offset();
    time_t s = (time_t)(ms / 1000);
    struct tm tm;
    localtime_r(&s, &tm);
    st->wYear = tm.tm_year + 1900;
    st->wMonth = tm.tm_mon + 1;
    st->wDayOfWeek = tm.tm_wday;
    st->wDay = tm.tm_mday;
    st->wHour = tm.tm_hour;
    st->wMinute = tm.tm_min;
    st->wSecond = tm.tm_sec;
    st->wMilliseconds = ms % 1000;
}

BOOL SetLocalTime(const SYSTEMTIME *st)
{
    if (!st || st->wYear < 1601 || st->wMonth < 1 || st->wMonth > 12 || st->wDay < 1 || st->wDay > 31 ||
        st->wHour > 23 || st->wMinute > 59 || st->wSecond > 59 || st->wMilliseconds > 999) {
        set_error(ERROR_INVALID_PARAMETER);
        return 0;
    }
    struct tm tm = { 0 };
    tm.tm_year = st->wYear - 1900;
    tm.tm_mon = st->wMonth - 1;
    tm.tm_mday = st->wDay;
    tm.tm_hour = st->wHour;
    tm.tm_min = st->wMinute;
    tm.tm_sec = st->wSecond;
    tm.tm_isdst = -1;
    time_t s = mktime(&tm);
    if (s == (time_t)-1 || tm.tm_mday != st->wDay) { set_error(ERROR_INVALID_PARAMETER); return 0; }
    char path[1200];
    snprintf(path, sizeof path, "%s", state_dir());
    mkdir(path, 0777);
    snprintf(path, sizeof path, "%s/clock", state_dir());
    FILE *f = fopen(path, "w");
    if (!f) { set_error(ERROR_ACCESS_DENIED); return 0; }
    fprintf(f, "%lld\n", (long long)s * 1000 + st->wMilliseconds - now_ms());
    fclose(f);
    return 1;
}

/* ---------------------------------------------------------------- input */

/* The active keyboard layout; returns the one before, 0 for a null layout. */
DWORD ActivateKeyboardLayout(DWORD hkl, DWORD flags)
{
    static DWORD active = 0x0409;
    (void)flags;
    if (!hkl) { set_error(ERROR_INVALID_PARAMETER); return 0; }
    lock_all();
    DWORD before = active;
    active = hkl;
    unlock_all();
    return before;
}

/* ---------------------------------------------------------------- calls into Mono */

/* This library is loaded by Mono, which exports its embedding API to it. */
typedef void MonoObject;
extern void *mono_get_corlib(void);
extern void *mono_image_loaded(const char *name);
extern void *mono_domain_get(void);
extern void *mono_class_from_name(void *image, const char *ns, const char *name);
extern void *mono_method_desc_new(const char *desc, int include_namespace);
extern void *mono_method_desc_search_in_class(void *desc, void *klass);
extern void mono_method_desc_free(void *desc);
extern MonoObject *mono_runtime_invoke(void *method, void *obj, void **params, MonoObject **exc);
extern void *mono_class_get_field_from_name(void *klass, const char *name);
extern void *mono_class_vtable(void *domain, void *klass);
extern void mono_field_static_get_value(void *vtable, void *field, void *value);
extern void mono_runtime_class_init(void *vtable);
extern void *mono_string_new(void *domain, const char *text);
extern void *mono_string_new_utf16(void *domain, const uint16_t *text, int32_t len);
extern char *mono_string_to_utf8(void *str);
extern uint16_t *mono_string_chars(void *str);
extern int mono_string_length(void *str);
extern void mono_free(void *p);
extern void *mono_array_new(void *domain, void *klass, uintptr_t n);
extern char *mono_array_addr_with_size(void *array, int size, uintptr_t index);
extern uintptr_t mono_array_length(void *array);
extern void *mono_get_byte_class(void);
extern void *mono_get_int32_class(void);
extern void *mono_get_int64_class(void);
extern void *mono_object_get_class(MonoObject *obj);
extern const char *mono_class_get_name(void *klass);
extern void *mono_object_unbox(MonoObject *obj);
extern MonoObject *mono_value_box(void *domain, void *klass, void *value);
extern uint32_t mono_gchandle_new(MonoObject *obj, int pinned);
extern MonoObject *mono_gchandle_get_target(uint32_t handle);
extern void mono_gchandle_free(uint32_t handle);

/* Calls "Class:Method(signature)" of ns.Class in image; *failed is set on an exception. */
static MonoObject *call(void *image, const char *ns, const char *cls, const char *method, void *obj, void **args, int *failed)
{
    void *klass = mono_class_from_name(image, ns, cls);
    void *desc = mono_method_desc_new(method, 0);
    void *m = klass ? mono_method_desc_search_in_class(desc, klass) : NULL;
    mono_method_desc_free(desc);
    MonoObject *exc = NULL, *r = NULL;
    if (m) r = mono_runtime_invoke(m, obj, args, &exc);
    if (!m || exc) { if (failed) *failed = 1; return NULL; }
    return r;
}

/* ---------------------------------------------------------------- registry */

#define REG_SZ 1
#define REG_EXPAND_SZ 2
#define REG_BINARY 3
#define REG_DWORD 4
#define REG_QWORD 11
#define REG_CREATED_NEW_KEY 1
#define REG_OPENED_EXISTING_KEY 2

/* Root keys by their Windows value, 0x80000000 ... 0x80000003. */
static MonoObject *root_key(HANDLE h)
{
    static const char *const roots[] = { "ClassesRoot", "CurrentUser", "LocalMachine", "Users" };
    if (h < 0x80000000u || h > 0x80000003u) return NULL;
    void *klass = mono_class_from_name(mono_get_corlib(), "Microsoft.Win32", "Registry");
    void *field = mono_class_get_field_from_name(klass, roots[h - 0x80000000u]);
    MonoObject *key = NULL;
    void *vtable = mono_class_vtable(mono_domain_get(), klass);
    mono_runtime_class_init(vtable); /* the root keys are set by Registry's static constructor */
    mono_field_static_get_value(vtable, field, &key);
    return key;
}

static MonoObject *key_of(HANDLE h)
{
    MonoObject *key = root_key(h);
    if (key) return key;
    lock_all();
    handle_t *k = get_handle(h, H_KEY);
    uint32_t gch = k ? k->gchandle : 0;
    unlock_all();
    return gch ? mono_gchandle_get_target(gch) : NULL;
}

static MonoObject *key_call(const char *method, MonoObject *key, void **args, int *failed)
{
    return call(mono_get_corlib(), "Microsoft.Win32", "RegistryKey", method, key, args, failed);
}

static void close_key(handle_t *h)
{
    MonoObject *key = mono_gchandle_get_target(h->gchandle);
    if (key) key_call("RegistryKey:Close()", key, NULL, NULL);
    mono_gchandle_free(h->gchandle);
}

static DWORD open_key(HANDLE parent, const char *sub, int create, HANDLE *out, DWORD *disposition)
{
    MonoObject *key = key_of(parent);
    if (!key) return ERROR_INVALID_HANDLE;
    int failed = 0;
    uint8_t writable = 1;
    void *args[] = { mono_string_new(mono_domain_get(), sub ? sub : ""), &writable };
    MonoObject *sk = key_call("RegistryKey:OpenSubKey(string,bool)", key, args, &failed);
    if (disposition) *disposition = REG_OPENED_EXISTING_KEY;
    if (!sk && !failed && create) {
        sk = key_call("RegistryKey:CreateSubKey(string)", key, args, &failed);
        if (disposition) *disposition = REG_CREATED_NEW_KEY;
    }
    if (failed) return ERROR_ACCESS_DENIED;
    if (!sk) return ERROR_FILE_NOT_FOUND;
    uint32_t gch = mono_gchandle_new(sk, 0);
    lock_all();
    HANDLE h = new_handle(H_KEY, NULL);
    if (h) get_handle(h, H_KEY)->gchandle = gch;
    unlock_all();
    if (!h) { mono_gchandle_free(gch); return ERROR_INVALID_HANDLE; }
    *out = h;
    return ERROR_SUCCESS;
}

DWORD RegCreateKeyEx(HANDLE key, const char *sub, DWORD reserved, const char *cls, DWORD options,
                     DWORD sam, void *sa, HANDLE *out, DWORD *disposition)
{
    (void)reserved; (void)cls; (void)options; (void)sam; (void)sa;
    return open_key(key, sub, 1, out, disposition);
}

DWORD RegOpenKeyEx(HANDLE key, const char *sub, DWORD options, DWORD sam, HANDLE *out)
{
    (void)options; (void)sam;
    return open_key(key, sub, 0, out, NULL);
}

DWORD RegCloseKey(HANDLE key)
{
    if (root_key(key)) return ERROR_SUCCESS;
    return close_handle(key, H_KEY) ? ERROR_SUCCESS : ERROR_INVALID_HANDLE;
}

/* Stores the value as Microsoft.Win32.RegistryKey.SetValue would (RegistryValueKind = type). */
DWORD RegSetValueEx(HANDLE hkey, const char *name, DWORD reserved, DWORD type, const uint8_t *data, DWORD size)
{
    (void)reserved;
    MonoObject *key = key_of(hkey);
    if (!key) return ERROR_INVALID_HANDLE;
    void *domain = mono_domain_get();
    MonoObject *value;
    int32_t i32;
    int64_t i64;
    switch (type) {
    case REG_BINARY:
        value = mono_array_new(domain, mono_get_byte_class(), size);
        if (size) memcpy(mono_array_addr_with_size(value, 1, 0), data, size);
        break;
    case REG_DWORD:
        if (size != 4) return ERROR_INVALID_PARAMETER;
        memcpy(&i32, data, 4);
        value = mono_value_box(domain, mono_get_int32_class(), &i32);
        break;
    case REG_QWORD:
        if (size != 8) return ERROR_INVALID_PARAMETER;
        memcpy(&i64, data, 8);
        value = mono_value_box(domain, mono_get_int64_class(), &i64);
        break;
    case REG_SZ:
    case REG_EXPAND_SZ: {
        /* UTF-16 with its NUL, as Windows CE keeps strings. */
        int32_t n = size / 2;
        const uint16_t *w = (const uint16_t *)data;
        while (n > 0 && w[n - 1] == 0) n--;
        value = mono_string_new_utf16(domain, w, n);
        break;
    }
    default:
        return ERROR_NOT_SUPPORTED;
    }
    int failed = 0;
    int32_t kind = (int32_t)type;
    void *args[] = { mono_string_new(domain, name ? name : ""), value, &kind };
    key_call("RegistryKey:SetValue(string,object,RegistryValueKind)", key, args, &failed);
    return failed ? ERROR_ACCESS_DENIED : ERROR_SUCCESS;
}

/* Reads a value however it was written: byte[], int, long or string, as Windows would hand it. */
DWORD RegQueryValueEx(HANDLE hkey, const char *name, DWORD *reserved, DWORD *type, uint8_t *data, DWORD *size)
{
    (void)reserved;
    MonoObject *key = key_of(hkey);
    if (!key) return ERROR_INVALID_HANDLE;
    void *domain = mono_domain_get();
    int failed = 0;
    int32_t options = 1; /* DoNotExpandEnvironmentNames */
    void *args[] = { mono_string_new(domain, name ? name : ""), NULL, &options };
    MonoObject *value = key_call("RegistryKey:GetValue(string,object,RegistryValueOptions)", key, args, &failed);
    if (failed) return ERROR_ACCESS_DENIED;
    if (!value) return ERROR_FILE_NOT_FOUND;
    const char *cls = mono_class_get_name(mono_object_get_class(value));
    const void *src;
    DWORD n, t;
    if (strcmp(cls, "Byte[]") == 0) {
        t = REG_BINARY;
        n = (DWORD)mono_array_length(value);
        src = n ? mono_array_addr_with_size(value, 1, 0) : "";
    } else if (strcmp(cls, "Int32") == 0) {
        t = REG_DWORD; n = 4; src = mono_object_unbox(value);
    } else if (strcmp(cls, "Int64") == 0) {
        t = REG_QWORD; n = 8; src = mono_object_unbox(value);
    } else if (strcmp(cls, "String") == 0) {
        t = REG_SZ; n = (DWORD)(mono_string_length(value) + 1) * 2; src = NULL;
    } else {
        return ERROR_NOT_SUPPORTED;
    }
    if (type) *type = t;
    DWORD room = size ? *size : 0;
    if (size) *size = n;
    if (!data) return ERROR_SUCCESS;
    if (room < n) return ERROR_MORE_DATA;
    if (src) memcpy(data, src, n);
    else {
        memcpy(data, mono_string_chars(value), n - 2);
        data[n - 2] = data[n - 1] = 0;
    }
    return ERROR_SUCCESS;
}

/* The touch calibration: on the device TouchCalibrate shows five crosshairs, and the touch driver
 * keeps the points it read there as HKLM\HARDWARE\DEVICEMAP\TOUCH "CalibrationData" ("x,y x,y
 * ..."). Here the pointer is the host's mouse, which reads each point where it is drawn: the
 * centre and the four corners a tenth in of the instrument's 640x480 panel. */
BOOL TouchCalibrate(void)
{
    const int w = 640, h = 480;
    const int points[5][2] = { { w / 2, h / 2 }, { w / 10, h / 10 }, { w / 10, h - h / 10 },
                               { w - w / 10, h - h / 10 }, { w - w / 10, h / 10 } };
    char text[128];
    uint16_t wide[128];
    int n = 0;
    for (int i = 0; i < 5; i++)
        n += snprintf(text + n, sizeof text - n, "%s%d,%d", i ? " " : "", points[i][0], points[i][1]);
    for (int i = 0; i <= n; i++) wide[i] = (unsigned char)text[i];
    HANDLE key;
    DWORD r = RegCreateKeyEx(0x80000002u, "HARDWARE\\DEVICEMAP\\TOUCH", 0, NULL, 0, 0, NULL, &key, NULL);
    if (r == ERROR_SUCCESS) {
        r = RegSetValueEx(key, "CalibrationData", 0, REG_SZ, (const uint8_t *)wide, (DWORD)(n + 1) * 2);
        RegCloseKey(key);
    }
    if (r != ERROR_SUCCESS) { set_error(r); return 0; }
    return 1;
}

/* ---------------------------------------------------------------- windows */

/* The open forms of System.Windows.Forms stand for the windows; a window's handle is its form's. */
HANDLE FindWindow(const char *cls, const char *title)
{
    (void)cls;
    void *swf = mono_image_loaded("System.Windows.Forms");
    if (!swf) { set_error(ERROR_FILE_NOT_FOUND); return 0; }
    int failed = 0;
    MonoObject *forms = call(swf, "System.Windows.Forms", "Application", "Application:get_OpenForms()", NULL, NULL, &failed);
    MonoObject *count = forms ? call(mono_get_corlib(), "System.Collections", "ReadOnlyCollectionBase",
                                     "ReadOnlyCollectionBase:get_Count()", forms, NULL, &failed) : NULL;
    int n = count ? *(int32_t *)mono_object_unbox(count) : 0;
    for (int32_t i = 0; i < n; i++) {
        void *args[] = { &i };
        MonoObject *form = call(swf, "System.Windows.Forms", "FormCollection", "FormCollection:get_Item(int)", forms, args, &failed);
        MonoObject *text = form ? call(swf, "System.Windows.Forms", "Control", "Control:get_Text()", form, NULL, &failed) : NULL;
        if (!text) continue;
        char *s = mono_string_to_utf8(text);
        int same = title && strcmp(s, title) == 0;
        mono_free(s);
        if (!same) continue;
        MonoObject *h = call(swf, "System.Windows.Forms", "Control", "Control:get_Handle()", form, NULL, &failed);
        if (h) return (HANDLE)*(intptr_t *)mono_object_unbox(h);
    }
    set_error(ERROR_FILE_NOT_FOUND);
    return 0;
}

/* Posts into the message queue of System.Windows.Forms, where the window's own thread reads it. */
BOOL PostMessage(HANDLE hwnd, DWORD msg, DWORD wparam, DWORD lparam)
{
    void *swf = mono_image_loaded("System.Windows.Forms");
    if (!swf || !hwnd) { set_error(ERROR_INVALID_HANDLE); return 0; }
    intptr_t h = hwnd, wp = wparam, lp = (int32_t)lparam;
    int32_t m = (int32_t)msg;
    void *args[] = { &h, &m, &wp, &lp };
    int failed = 0;
    MonoObject *ok = call(swf, "System.Windows.Forms", "XplatUI", "XplatUI:PostMessage(intptr,Msg,intptr,intptr)", NULL, args, &failed);
    if (!ok || !*(uint8_t *)mono_object_unbox(ok)) { set_error(ERROR_INVALID_HANDLE); return 0; }
    return 1;
}

/* ---------------------------------------------------------------- board: SuperSverkerHW.dll */

/* The board's GPIO pins are files $WINCE_DIR/gpio/<pin> holding 0 or 1: LED_set drives them,
 * PIN_read reads them back, and a run may set or look at them. */
static int gpio_open;

static void pin_path(char *path, size_t size, DWORD pin)
{
    snprintf(path, size, "%s/gpio/%u", state_dir(), (unsigned)pin);
}

int SShw_Open_GPIO(DWORD i2c_frequency)
{
    (void)i2c_frequency;
    char path[1200];
    mkdir(state_dir(), 0777);
    snprintf(path, sizeof path, "%s/gpio", state_dir());
    mkdir(path, 0777);
    gpio_open = 1;
    return 0;
}

int SShw_Close_GPIO(void)
{
    if (!gpio_open) return -1;
    gpio_open = 0;
    return 0;
}

int SShw_LED_set(DWORD pin, BOOL on)
{
    char path[1300];
    if (!gpio_open) return -1;
    pin_path(path, sizeof path, pin);
    FILE *f = fopen(path, "w");
    if (!f) return -1;
    fprintf(f, "%d\n", on ? 1 : 0);
    fclose(f);
    return 0;
}

DWORD SShw_PIN_read(DWORD pin)
{
    char path[1300];
    int level = 0;
    if (!gpio_open) return 0;
    pin_path(path, sizeof path, pin);
    FILE *f = fopen(path, "r");
    if (f) { if (fscanf(f, "%d", &level) != 1) level = 0; fclose(f); }
    return level ? 1 : 0;
}

/* The window that gets the knob's key presses (see watch_events). */
HANDLE SShw_CaptureKnob(HANDLE hwnd)
{
    lock_all();
    HANDLE before = knob_window;
    knob_window = hwnd;
    unlock_all();
    start_watcher();
    return before;
}

/* Nothing of the boot configuration or shell is changed on this host, so nothing to restore. */
int SShw_Deploy(void) { return 0; }

/* The touch calibration values go into the EEPROM, the file $WINCE_DIR/eeprom. */
int SShw_SaveReg2Eeprom(const char *values)
{
    char path[1200];
    if (!values) return -1;
    mkdir(state_dir(), 0777);
    snprintf(path, sizeof path, "%s/eeprom", state_dir());
    FILE *f = fopen(path, "w");
    if (!f) return -1;
    fputs(values, f);
    fclose(f);
    return 0;
}

/* ---------------------------------------------------------------- I2C: i2csdk.dll, PInvoke.dll */

/* Each bus "I2C<n>:" holds register devices: a write sets a device's register pointer (first
 * byte) and stores the bytes after it there; a read returns the registers from the pointer on. */
typedef struct {
    unsigned char reg[128][256];
    unsigned char ptr[128];
    unsigned char fan_full[2];
    DWORD freq;
    int master;
} i2c_bus_t;

static i2c_bus_t *i2c_buses[8];

intptr_t I2COpenHandle(const uint16_t *name)
{
    unsigned n = 0;
    if (!name || name[0] != 'I' || name[1] != '2' || name[2] != 'C' || name[3] < '0' || name[3] > '7' || name[4] != ':') {
        set_error(ERROR_FILE_NOT_FOUND);
        return -1;
    }
    n = name[3] - '0';
    lock_all();
    if (!i2c_buses[n]) {
        i2c_buses[n] = calloc(1, sizeof(i2c_bus_t));
        i2c_buses[n]->fan_full[0] = i2c_buses[n]->fan_full[1] = 80; /* 4000 rpm */
    }
    unlock_all();
    return (intptr_t)(n + 1);
}

static i2c_bus_t *i2c_bus(intptr_t h)
{
    if (h < 1 || h > 8 || !i2c_buses[h - 1]) { set_error(ERROR_INVALID_HANDLE); return NULL; }
    return i2c_buses[h - 1];
}

BOOL I2CSetMasterMode(intptr_t h) { i2c_bus_t *b = i2c_bus(h); if (b) b->master = 1; return b != NULL; }
BOOL I2CSetFrequency(intptr_t h, DWORD freq) { i2c_bus_t *b = i2c_bus(h); if (b) b->freq = freq; return b != NULL; }
BOOL I2CCloseHandle(intptr_t h) { return i2c_bus(h) != NULL; }

BOOL I2CWriteAndRead(intptr_t h, unsigned char addr, const unsigned char *wr, int16_t wr_len, int32_t *wr_result,
                     unsigned char *rd, int16_t rd_len, int32_t *rd_result)
{
    i2c_bus_t *b = i2c_bus(h);
    if (!b) return 0;
    if (!b->master || addr > 127 || wr_len < 0 || rd_len < 0) { set_error(ERROR_INVALID_PARAMETER); return 0; }
    lock_all();
    if (wr && wr_len > 0) {
        b->ptr[addr] = wr[0];
        for (int i = 1; i < wr_len; i++) {
            /* The fan chip (address 0x1b): what is written to its speed registers 0 and 1 is the
             * fans' speed at full duty (units of 50 rpm). */
            if (addr == 0x1b && b->ptr[addr] < 2) b->fan_full[b->ptr[addr]] = wr[i];
            b->reg[addr][b->ptr[addr]++] = wr[i];
        }
    }
    /* Its fans turn at the duty cycle the host sets in register 6 (0..15). */
    if (addr == 0x1b)
        for (int i = 0; i < 2; i++) b->reg[addr][i] = b->fan_full[i] * b->reg[addr][6] / 15;
    for (int i = 0; rd && i < rd_len; i++) rd[i] = b->reg[addr][b->ptr[addr]++];
    unlock_all();
    if (wr_result) *wr_result = 0;
    if (rd_result) *rd_result = 0;
    return 1;
}
