/* Stand-in for AuLiveUpdateDLL.dll, the antivirus product's native live update (Windows only).
 * There is no update server here: StartLiveUpdate runs the update steps on its own thread,
 * reporting each through the status callback with rising percentages, and ends with "up to date"
 * (nothing is downloaded). StopLiveUpdate stops a running update; it reports nothing more.
 * Structs follow DaldaTro.Models.ComModels (UTF-16 strings as uint16_t; StdCall means nothing on
 * x64 Linux). */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>

typedef struct {
    int iUpdateStatus, iPercentage, iTotalPercentage, iSuccessErr;
    uint16_t szFiles[260], szStatus[260], szTimeRemaining[10];
} LiveUpdateStatusData;
typedef struct { uint32_t Internet; } LiveUpdate_Option;
typedef void (*LiveUpdateStatusCallback)(LiveUpdateStatusData data);

/* E_LVUPDATE_MSG_ID values (DaldaTro.Models.Common). */
#define MSG_PROC_DWNLD_VDEF  1
#define MSG_PROC_FINISHED    2
#define MSG_DOWNLOADING_VDEF 5

#define STEPS 10
#define ALREADY_RUNNING 2

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t request_cond = PTHREAD_COND_INITIALIZER;
static pthread_t worker;
static int running, requested, stop;
static LiveUpdateStatusCallback callback, requested_callback;

static void ascii(uint16_t *dst, size_t cap, const char *s)
{
    size_t i = 0;
    for (; s[i] && i + 1 < cap; i++) dst[i] = (unsigned char)s[i];
    dst[i] = 0;
}

static void report(int message, int percentage, int success_err, const char *files, const char *status)
{
    LiveUpdateStatusData d;
    memset(&d, 0, sizeof d);
    d.iUpdateStatus = message;
    d.iPercentage = percentage;
    d.iTotalPercentage = percentage;
    d.iSuccessErr = success_err;
    ascii(d.szFiles, 260, files);
    ascii(d.szStatus, 260, status);
    ascii(d.szTimeRemaining, 10, "00:00");
    if (callback) callback(d);
}

/* Updates run one at a time on the same worker thread: threads that called into the managed side
 * are not ended and re-made for every update. */
static void run_update(void)
{
    int stopped = 0;
    report(MSG_DOWNLOADING_VDEF, 0, 0, "", "Checking for updates");
    for (int step = 1; step <= STEPS && !stopped; step++) {
        usleep(50000);
        pthread_mutex_lock(&lock);
        stopped = stop;
        pthread_mutex_unlock(&lock);
        if (!stopped) report(MSG_PROC_DWNLD_VDEF, step * 100 / STEPS, 0, "0", "Checking for updates");
    }
    pthread_mutex_lock(&lock);
    running = 0;
    pthread_mutex_unlock(&lock);
    if (!stopped) report(MSG_PROC_FINISHED, 100, 0, "", "Up to date");
}

static void *update_worker(void *arg)
{
    for (;;) {
        pthread_mutex_lock(&lock);
        while (!requested) pthread_cond_wait(&request_cond, &lock);
        requested = 0;
        callback = requested_callback;
        pthread_mutex_unlock(&lock);
        run_update();
    }
    return NULL;
}

int StartLiveUpdate(LiveUpdateStatusCallback on_status, LiveUpdate_Option option)
{
    pthread_mutex_lock(&lock);
    if (running) { pthread_mutex_unlock(&lock); return ALREADY_RUNNING; }
    int err = worker ? 0 : pthread_create(&worker, NULL, update_worker, NULL);
    if (!err) {
        requested_callback = on_status;
        stop = 0;
        running = requested = 1;
        pthread_cond_signal(&request_cond);
    }
    pthread_mutex_unlock(&lock);
    return err ? -1 : 0;
}

int StopLiveUpdate(void)
{
    pthread_mutex_lock(&lock);
    int was_running = running;
    stop = 1;
    pthread_mutex_unlock(&lock);
    return was_running;
}
