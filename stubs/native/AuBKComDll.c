/* Stand-in for AuBKComDll.dll, the antivirus product's native scan engine (Windows only), with the
 * entry points and struct layouts that DaldaTro.Services.DLLCommunicator's BackendCommunicator
 * imports. Strings are UTF-16 (CharSet.Unicode), held here as uint16_t; StdCall means nothing on
 * x64 Linux. All state lives in memory for the life of the process:
 * - settings, proxy, scheduler, USB settings, language, app lists, extension lists, scan by name,
 *   USB white list and the crypt monitor read back what was set;
 * - a scan walks its path(s) on its own thread, reports each file through the status callback and
 *   each threat through the result callback, and can be paused, resumed and stopped. The only
 *   signature it knows is the standard EICAR anti-virus test string. Exclusions and excluded
 *   extensions are skipped. A finished scan adds its threats to the scan history and a point to
 *   the scan graph;
 * - quarantine moves a found file into a backup folder under the temp directory; recover moves it
 *   back (and may exclude it), delete removes the backup;
 * - nobody is ever logged in or registered: the account service refuses every login, so
 *   GetLoginStatus and CheckRegistrationStatus always answer no. Stored tokens are only held.
 * Scheduled scans are kept but not run by this stand-in, and nothing is shut down or rebooted. */
#define _GNU_SOURCE
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <ftw.h>
#include <limits.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef uint16_t wchar16;

/* ---- marshalled layouts (DaldaTro.Models.ComModels) ---- */
typedef struct { int iMessageId, iScanType, iDeepScan, iCriticalScan, iShutdownFinish; wchar16 csPath[260]; } ScanStartInfo;
typedef struct { int iMessageId; int iPercentage; uint32_t dwFilesCount; uint32_t dwThreatCount; wchar16 csData[1024]; } ScanStatusData;
typedef struct { uint32_t dwIndex; int iMessageId; int iActionStatus; wchar16 csSpyName[260]; wchar16 csPath[260]; } ScanUIReport;
typedef struct { int iScannerType, iActionStatus; uint32_t dwSpyID; int iTypeOfEntry; wchar16 csSpyName[260]; wchar16 csDateTime[100]; wchar16 csPath[260]; } FullScanReport;
typedef struct { uint32_t dwThreatCount; wchar16 csDate[100]; } ScanGraphInfo;
typedef struct { int iScanSchStatus, iScanOption, iDeepScan, iScanFreq, iDay, iHrMins, iAction, iShutdownAction; wchar16 csSchTime[9]; wchar16 csPath[260]; } ScanSchedulerData;
typedef struct { int Index; wchar16 SpyName[260]; uint32_t SpyID; wchar16 ThreatFilePath[260]; wchar16 BackupFilePath[260]; wchar16 DateTime[260]; int iUseSpyID; int iSpyNameParent; } QuarantainData;
typedef struct { wchar16 CoreScanEngineVer[100], VirusScanEngineVer[100], ThreatDefinationVer[100], LastLiveUpdate[100], UpdateVer[100], FirstPriorityVer[100]; } ProductInfo;
typedef struct { wchar16 ProxyServer[260]; wchar16 ProxyPort[10]; wchar16 ProxyUserName[100]; wchar16 ProxyPassword[100]; } ProxySetting;
typedef struct { wchar16 USBDrive[260]; wchar16 USBSerialNumber[260]; } AttachedUSB;
typedef struct { uint32_t SpyID; wchar16 SpyName[260]; wchar16 Value[260]; } ExcludeData;
typedef struct { wchar16 Extension[260]; } ExcludeExtensions;
typedef struct { wchar16 WhiteApplicationPath[260]; } WhiteListedApps;
typedef struct { wchar16 BlackApplicationPath[260]; } BlackListedApps;
typedef struct { wchar16 CryptMonExt[260]; } CrptExtList;
typedef struct { wchar16 FilePath[260]; } ScanByName;
typedef struct { wchar16 csToken[4096]; } RefreshToken;
typedef struct { int ScanRemovable, AutoManualScan, TotalBlock, AutoRunINFBlock, ReadBlock, WriteBlock, ExecuteBlock, ActivityLog, BlockPhoneDevices, USBWhiteList, DontAskPassword, AskPhoneRestart; } USBManagerSetting;

typedef void (*ScanStatusCallback)(ScanStatusData data);
typedef void (*ScanResultCallback)(ScanUIReport report);

/* Message ids shared with DaldaTro.Models.Common (E_SCAN_UI_MSG_ID / SD_Message_Info). */
#define MSG_SCANNING_FILE 203
#define MSG_SCAN_FINISHED 230
#define MSG_VIRUS_FILE    138
/* E_RECOVER_SPYWARE_ACTION */
#define ACTION_RECOVER          2
#define ACTION_EXCLUDE_RECOVER  3
#define ACTION_DELETE           4
/* TYPE_OF_SCAN */
#define SCAN_QUICK 0
#define SCAN_FULL  2

#define MAX_ITEMS 1024
#define NSETTINGS 64
#define FILE_PACE_US 2000 /* time a file takes, so progress, pause and stop can be seen */

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* ---- UTF-16 helpers ---- */
static void w_copy(wchar16 *dst, size_t cap, const wchar16 *src)
{
    size_t i = 0;
    if (src) for (; i + 1 < cap && src[i]; i++) dst[i] = src[i];
    dst[i] = 0;
}

static int w_eq(const wchar16 *a, const wchar16 *b)
{
    while (*a && *a == *b) { a++; b++; }
    return *a == *b;
}

static void w_from_utf8(wchar16 *dst, size_t cap, const char *s)
{
    size_t o = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && o + 1 < cap) {
        uint32_t c = *p++;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra) c &= 0x3F >> extra;
        while (extra-- && (*p & 0xC0) == 0x80) c = (c << 6) | (*p++ & 0x3F);
        if (c >= 0x10000) {
            if (o + 2 >= cap) break;
            c -= 0x10000;
            dst[o++] = (wchar16)(0xD800 | (c >> 10));
            dst[o++] = (wchar16)(0xDC00 | (c & 0x3FF));
        } else dst[o++] = (wchar16)c;
    }
    dst[o] = 0;
}

static void w_to_utf8(char *dst, size_t cap, const wchar16 *w)
{
    size_t o = 0;
    for (; w && *w; w++) {
        uint32_t c = *w;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
        unsigned char b[4]; int n;
        if (c < 0x80) { b[0] = c; n = 1; }
        else if (c < 0x800) { b[0] = 0xC0 | c >> 6; b[1] = 0x80 | (c & 0x3F); n = 2; }
        else if (c < 0x10000) { b[0] = 0xE0 | c >> 12; b[1] = 0x80 | (c >> 6 & 0x3F); b[2] = 0x80 | (c & 0x3F); n = 3; }
        else { b[0] = 0xF0 | c >> 18; b[1] = 0x80 | (c >> 12 & 0x3F); b[2] = 0x80 | (c >> 6 & 0x3F); b[3] = 0x80 | (c & 0x3F); n = 4; }
        if (o + n >= cap) break;
        memcpy(dst + o, b, n); o += n;
    }
    dst[o] = 0;
}

static void now_text(wchar16 *dst, size_t cap, const char *fmt)
{
    char buf[64];
    time_t t = time(NULL);
    strftime(buf, sizeof buf, fmt, localtime(&t));
    w_from_utf8(dst, cap, buf);
}

/* ---- settings and lists ---- */
static int custom_settings[NSETTINGS], advance_settings[NSETTINGS];
static ProxySetting proxy;
static ScanSchedulerData scheduler;
static USBManagerSetting usb_settings;
static int language, whitelist_status, cryptmon_status;
static RefreshToken refresh_token;

#define LIST(T, name) static T name[MAX_ITEMS]; static int name##_n
LIST(ExcludeExtensions, extensions);
LIST(ExcludeData, excludes);
LIST(WhiteListedApps, white_apps);
LIST(BlackListedApps, black_apps);
LIST(CrptExtList, crypt_exts);
LIST(AttachedUSB, usb_white);
LIST(ScanByName, by_name);          /* applied entries */
LIST(ScanByName, by_name_pending);  /* set, not yet applied */
LIST(FullScanReport, history);
LIST(QuarantainData, quarantine);

static void copy_list(void *dst, int *dst_n, const void *src, int n, size_t size)
{
    if (n < 0) n = 0;
    if (n > MAX_ITEMS) n = MAX_ITEMS;
    if (src && n) memcpy(dst, src, n * size);
    *dst_n = n;
}

static void read_list(void *dst, int cap, const void *src, int n, size_t size)
{
    if (dst && cap > 0) memcpy(dst, src, (cap < n ? cap : n) * size);
}

void GetCustomSetting(int *len, int *arr)
{
    pthread_mutex_lock(&lock);
    int n = *len < NSETTINGS ? *len : NSETTINGS;
    memcpy(arr, custom_settings, n * sizeof(int));
    *len = n;
    pthread_mutex_unlock(&lock);
}

void SetCustomSetting(int setting, int value)
{
    if (setting >= 0 && setting < NSETTINGS) custom_settings[setting] = value;
}

void GetAdvanceSettings(int *len, int *arr)
{
    pthread_mutex_lock(&lock);
    int n = *len < NSETTINGS ? *len : NSETTINGS;
    memcpy(arr, advance_settings, n * sizeof(int));
    *len = n;
    pthread_mutex_unlock(&lock);
}

void SetAdvanceSettings(int option, int value)
{
    if (option >= 0 && option < NSETTINGS) advance_settings[option] = value;
}

void ApplyExtensionList(int n, wchar16 **exts)
{
    pthread_mutex_lock(&lock);
    extensions_n = 0;
    for (int i = 0; i < n && i < MAX_ITEMS; i++)
        w_copy(extensions[extensions_n++].Extension, 260, exts[i]);
    pthread_mutex_unlock(&lock);
}

int GetExtensionListCnt(void) { return extensions_n; }

int GetExtensionList(ExcludeExtensions *arr, int size)
{
    pthread_mutex_lock(&lock);
    read_list(arr, size, extensions, extensions_n, sizeof *arr);
    int n = size < extensions_n ? size : extensions_n;
    pthread_mutex_unlock(&lock);
    return n;
}

void GetProductInformation(ProductInfo *info)
{
    memset(info, 0, sizeof *info);
    w_from_utf8(info->CoreScanEngineVer, 100, "stand-in 1.0");
    w_from_utf8(info->VirusScanEngineVer, 100, "stand-in 1.0");
    w_from_utf8(info->ThreatDefinationVer, 100, "EICAR test string only");
    w_from_utf8(info->UpdateVer, 100, "stand-in 1.0");
    w_from_utf8(info->FirstPriorityVer, 100, "stand-in 1.0");
}

void GetProxySetting(ProxySetting *p) { pthread_mutex_lock(&lock); *p = proxy; pthread_mutex_unlock(&lock); }
void SetProxySettings(ProxySetting *p) { pthread_mutex_lock(&lock); proxy = *p; pthread_mutex_unlock(&lock); }

void SetCurrentLanguage(int lang) { language = lang; }

int GetApplicationWhiteListStatus(void) { return whitelist_status; }
void SetApplicationWhiteListStatus(int v) { whitelist_status = v; }
int GetCryptMonStatus(void) { return cryptmon_status; }
void SetCryptMonStatus(int v) { cryptmon_status = v; }

void GetListedAppCount(int *counts) { counts[0] = white_apps_n; counts[1] = black_apps_n; }

void GetListedApplications(WhiteListedApps *w, int wn, BlackListedApps *b, int bn)
{
    pthread_mutex_lock(&lock);
    read_list(w, wn, white_apps, white_apps_n, sizeof *w);
    read_list(b, bn, black_apps, black_apps_n, sizeof *b);
    pthread_mutex_unlock(&lock);
}

void SetListedApplications(WhiteListedApps *w, int wn, BlackListedApps *b, int bn)
{
    pthread_mutex_lock(&lock);
    copy_list(white_apps, &white_apps_n, w, wn, sizeof *w);
    copy_list(black_apps, &black_apps_n, b, bn, sizeof *b);
    pthread_mutex_unlock(&lock);
}

int GetCryptExtCnt(void) { return crypt_exts_n; }

void GetExtForCryptMon(CrptExtList *arr, int n)
{
    pthread_mutex_lock(&lock);
    read_list(arr, n, crypt_exts, crypt_exts_n, sizeof *arr);
    pthread_mutex_unlock(&lock);
}

void SetDataForCrypMon(WhiteListedApps *w, int wn, BlackListedApps *b, int bn, CrptExtList *c, int cn)
{
    SetListedApplications(w, wn, b, bn);
    pthread_mutex_lock(&lock);
    copy_list(crypt_exts, &crypt_exts_n, c, cn, sizeof *c);
    pthread_mutex_unlock(&lock);
}

void GetUSBSettings(USBManagerSetting *s) { pthread_mutex_lock(&lock); *s = usb_settings; pthread_mutex_unlock(&lock); }
void SetUSBSettings(USBManagerSetting *s) { pthread_mutex_lock(&lock); usb_settings = *s; pthread_mutex_unlock(&lock); }

/* Attached USB drives are the whole-disk entries of /dev/disk/by-id/usb-*; the id is the serial. */
static int list_usb(AttachedUSB *out, int cap)
{
    int n = 0;
    DIR *d = opendir("/dev/disk/by-id");
    if (!d) return 0;
    struct dirent *e;
    while ((e = readdir(d))) {
        if (strncmp(e->d_name, "usb-", 4) || strstr(e->d_name, "-part")) continue;
        if (out && n < cap) {
            char link[PATH_MAX], target[PATH_MAX];
            snprintf(link, sizeof link, "/dev/disk/by-id/%s", e->d_name);
            if (!realpath(link, target)) snprintf(target, sizeof target, "%s", link);
            w_from_utf8(out[n].USBDrive, 260, target);
            w_from_utf8(out[n].USBSerialNumber, 260, e->d_name + 4);
        }
        n++;
    }
    closedir(d);
    return n;
}

int GetAttachedUSBCount(void) { return list_usb(NULL, 0); }

void GetUSBAttachedList(AttachedUSB *arr, int n)
{
    if (n > 0) memset(arr, 0, n * sizeof *arr);
    list_usb(arr, n);
}

/* The white list keeps the name the user gave in USBDrive, beside the drive's serial. */
int WhiteListUSB(AttachedUSB *usb, const wchar16 *name)
{
    pthread_mutex_lock(&lock);
    int ok = usb_white_n < MAX_ITEMS;
    if (ok) {
        AttachedUSB *e = &usb_white[usb_white_n++];
        w_copy(e->USBDrive, 260, name);
        w_copy(e->USBSerialNumber, 260, usb->USBSerialNumber);
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int GetUSBWhiteListDataCnt(void) { return usb_white_n; }

int GetUSBWhiteListData(AttachedUSB *arr, int n)
{
    pthread_mutex_lock(&lock);
    read_list(arr, n, usb_white, usb_white_n, sizeof *arr);
    pthread_mutex_unlock(&lock);
    return n < usb_white_n ? n : usb_white_n;
}

int DeleteUSBWhiteListData(AttachedUSB *usb, int count)
{
    int removed = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < usb_white_n; i++)
        if (w_eq(usb_white[i].USBSerialNumber, usb->USBSerialNumber)) {
            memmove(&usb_white[i], &usb_white[i + 1], (usb_white_n - i - 1) * sizeof *usb_white);
            usb_white_n--; i--; removed++;
        }
    pthread_mutex_unlock(&lock);
    return removed;
}

int OpenUSBActivityLog(void)
{
    fprintf(stderr, "AuBKComDll stand-in: no USB activity log is kept here\n");
    return 0;
}

void ShutdownRebootSystem(int status)
{
    fprintf(stderr, "AuBKComDll stand-in: shutdown/restart requested (%d), not carried out here\n", status);
}

/* Scan by name: index 0 counts the applied names, index 1 those set but not yet applied. */
void GetScanByNameCount(int *len, int *counts)
{
    if (*len > 0) counts[0] = by_name_n;
    if (*len > 1) counts[1] = by_name_pending_n;
}

void GetScanByNameData(ScanByName *arr, int n)
{
    pthread_mutex_lock(&lock);
    read_list(arr, n, by_name, by_name_n, sizeof *arr);
    if (n > by_name_n) read_list(arr + by_name_n, n - by_name_n, by_name_pending, by_name_pending_n, sizeof *arr);
    pthread_mutex_unlock(&lock);
}

static int find_name(ScanByName *list, int n, const wchar16 *path)
{
    for (int i = 0; i < n; i++) if (w_eq(list[i].FilePath, path)) return i;
    return -1;
}

void SetScanByNameData(ScanByName *arr, int n)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < n; i++)
        if (find_name(by_name, by_name_n, arr[i].FilePath) < 0 && find_name(by_name_pending, by_name_pending_n, arr[i].FilePath) < 0 && by_name_pending_n < MAX_ITEMS)
            by_name_pending[by_name_pending_n++] = arr[i];
    pthread_mutex_unlock(&lock);
}

static void remove_name(ScanByName *list, int *n, const wchar16 *path)
{
    int i = find_name(list, *n, path);
    if (i < 0) return;
    memmove(&list[i], &list[i + 1], (*n - i - 1) * sizeof *list);
    (*n)--;
}

void RemoveScanByNameData(ScanByName *arr, int n)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < n; i++) {
        remove_name(by_name, &by_name_n, arr[i].FilePath);
        remove_name(by_name_pending, &by_name_pending_n, arr[i].FilePath);
    }
    pthread_mutex_unlock(&lock);
}

void ApplyScanByName(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < by_name_pending_n && by_name_n < MAX_ITEMS; i++) by_name[by_name_n++] = by_name_pending[i];
    by_name_pending_n = 0;
    pthread_mutex_unlock(&lock);
}

/* ---- exclusions ---- */
static int add_exclude(uint32_t spy_id, const wchar16 *spy_name, const wchar16 *value)
{
    for (int i = 0; i < excludes_n; i++) if (w_eq(excludes[i].Value, value)) return 1;
    if (excludes_n >= MAX_ITEMS) return 0;
    ExcludeData *e = &excludes[excludes_n++];
    e->SpyID = spy_id;
    w_copy(e->SpyName, 260, spy_name);
    w_copy(e->Value, 260, value);
    return 1;
}

int GetExcludeCount(void) { return excludes_n; }

void ReadExcludeData(ExcludeData *arr, int n)
{
    pthread_mutex_lock(&lock);
    read_list(arr, n, excludes, excludes_n, sizeof *arr);
    pthread_mutex_unlock(&lock);
}

int ExcludeFolder(const wchar16 *path)
{
    wchar16 name[260];
    w_from_utf8(name, 260, "Userdefined");
    pthread_mutex_lock(&lock);
    int ok = add_exclude(0, name, path);
    pthread_mutex_unlock(&lock);
    return ok;
}

int RecoverExcludedData(ExcludeData *arr, int n)
{
    pthread_mutex_lock(&lock);
    for (int k = 0; k < n; k++)
        for (int i = 0; i < excludes_n; i++)
            if (w_eq(excludes[i].Value, arr[k].Value)) {
                memmove(&excludes[i], &excludes[i + 1], (excludes_n - i - 1) * sizeof *excludes);
                excludes_n--;
                break;
            }
    pthread_mutex_unlock(&lock);
    return 1;
}

/* ---- scanning ---- */
typedef struct { uint32_t index; wchar16 path[260]; wchar16 spy_name[260]; int quarantined; } Threat;
static Threat threats[MAX_ITEMS];
static int threats_n;

static ScanGraphInfo graph[10];
static int graph_n;

static pthread_t scan_thread;
static int scan_running, scan_requested, scan_paused, scan_stop;
static pthread_cond_t pause_cond = PTHREAD_COND_INITIALIZER, request_cond = PTHREAD_COND_INITIALIZER;
static ScanStatusCallback status_cb, requested_status_cb;
static ScanResultCallback result_cb, requested_result_cb;
static ScanStartInfo start_info, requested_info;
static uint32_t files_total, files_done;
static int counting, max_depth;

static char eicar[80];

static void build_eicar(void)
{
    /* Kept in pieces so that this source file does not itself hold the test string. */
    snprintf(eicar, sizeof eicar, "%s%s%s%s", "X5O!P%@AP[4\\PZX54(P^)7CC)7}$", "EICAR-STANDARD-",
             "ANTIVIRUS-TEST-", "FILE!$H+H*");
}

static int holds_eicar(const char *path)
{
    char buf[4096];
    int fd = open(path, O_RDONLY | O_NOCTTY | O_NONBLOCK);
    if (fd < 0) return 0;
    ssize_t n = read(fd, buf, sizeof buf);
    close(fd);
    return n > 0 && memmem(buf, (size_t)n, eicar, strlen(eicar)) != NULL;
}

static int is_skipped(const char *path)
{
    wchar16 w[PATH_MAX];
    w_from_utf8(w, PATH_MAX, path);
    const char *dot = strrchr(path, '.');
    const char *slash = strrchr(path, '/');
    int skip = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < excludes_n && !skip; i++) {
        size_t len = 0;
        while (excludes[i].Value[len]) len++;
        skip = len && memcmp(excludes[i].Value, w, len * sizeof(wchar16)) == 0 && (w[len] == 0 || w[len] == '/');
    }
    if (dot && dot > slash) {
        wchar16 ext[260], bare[260];
        w_from_utf8(ext, 260, dot);
        w_from_utf8(bare, 260, dot + 1);
        for (int i = 0; i < extensions_n && !skip; i++)
            skip = w_eq(extensions[i].Extension, ext) || w_eq(extensions[i].Extension, bare);
    }
    pthread_mutex_unlock(&lock);
    return skip;
}

/* Blocks while paused; answers whether the scan must stop. */
static int wait_if_paused(void)
{
    pthread_mutex_lock(&lock);
    while (scan_paused && !scan_stop) pthread_cond_wait(&pause_cond, &lock);
    int stop = scan_stop;
    pthread_mutex_unlock(&lock);
    return stop;
}

static void send_status(int message, const char *text)
{
    ScanStatusData d;
    memset(&d, 0, sizeof d);
    d.iMessageId = message;
    d.iPercentage = files_total ? (int)(100ULL * files_done / files_total) : 100;
    d.dwFilesCount = files_done;
    d.dwThreatCount = (uint32_t)threats_n;
    w_from_utf8(d.csData, 1024, text);
    if (status_cb) status_cb(d);
}

static int visit(const char *path, const struct stat *st, int flag, struct FTW *ftw)
{
    if (wait_if_paused()) return 1;
    if (flag == FTW_D && max_depth && ftw->level >= max_depth) return FTW_SKIP_SUBTREE;
    if (flag != FTW_F || !S_ISREG(st->st_mode) || is_skipped(path)) return 0;
    if (counting) { files_total++; return 0; }

    files_done++;
    usleep(FILE_PACE_US);
    if (holds_eicar(path)) {
        ScanUIReport r;
        memset(&r, 0, sizeof r);
        pthread_mutex_lock(&lock);
        Threat *t = threats_n < MAX_ITEMS ? &threats[threats_n] : NULL;
        if (t) {
            t->index = (uint32_t)threats_n;
            w_from_utf8(t->path, 260, path);
            w_from_utf8(t->spy_name, 260, "EICAR-Test-File");
            t->quarantined = 0;
            threats_n++;
            r.dwIndex = t->index;
            w_copy(r.csPath, 260, t->path);
            w_copy(r.csSpyName, 260, t->spy_name);
        }
        pthread_mutex_unlock(&lock);
        r.iMessageId = MSG_VIRUS_FILE;
        if (t && result_cb) result_cb(r);
    }
    send_status(MSG_SCANNING_FILE, path);
    return 0;
}

/* Splits the scan path on '|' into the existing roots; an empty list takes the default root. */
static int scan_roots(char roots[][PATH_MAX], int cap)
{
    char all[260 * 4], *save = NULL;
    int n = 0;
    struct stat st;
    w_to_utf8(all, sizeof all, start_info.csPath);
    for (char *p = strtok_r(all, "|", &save); p && n < cap; p = strtok_r(NULL, "|", &save))
        if (stat(p, &st) == 0) snprintf(roots[n++], PATH_MAX, "%s", p);
    if (n == 0) {
        const char *home = getenv("HOME");
        snprintf(roots[n++], PATH_MAX, "%s", start_info.iScanType == SCAN_FULL ? "/" : (home ? home : "/"));
        /* A quick scan of the default place looks only near the top of the home folder. */
        max_depth = start_info.iScanType == SCAN_QUICK && !start_info.iDeepScan ? 2 : 0;
    }
    return n;
}

static void record_finished_scan(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < threats_n && history_n < MAX_ITEMS; i++) {
        FullScanReport *h = &history[history_n++];
        memset(h, 0, sizeof *h);
        h->iScannerType = start_info.iScanType;
        h->iActionStatus = threats[i].quarantined;
        h->iTypeOfEntry = MSG_VIRUS_FILE;
        w_copy(h->csSpyName, 260, threats[i].spy_name);
        w_copy(h->csPath, 260, threats[i].path);
        now_text(h->csDateTime, 100, "%Y-%m-%d %H:%M:%S");
    }
    if (graph_n == 10) { memmove(graph, graph + 1, 9 * sizeof *graph); graph_n = 9; }
    graph[graph_n].dwThreatCount = (uint32_t)threats_n;
    now_text(graph[graph_n].csDate, 100, "%Y-%m-%d");
    graph_n++;
    pthread_mutex_unlock(&lock);
}

/* One scan at a time, always on the same worker thread: threads that called into the managed
 * side are not ended and re-made for every scan. */
static void run_scan(void)
{
    static char roots[16][PATH_MAX];
    int n = scan_roots(roots, 16), stopped = 0;
    counting = 1;
    for (int i = 0; i < n && !stopped; i++)
        stopped = nftw(roots[i], visit, 32, FTW_PHYS | FTW_MOUNT | FTW_ACTIONRETVAL) == 1;
    counting = 0;
    for (int i = 0; i < n && !stopped; i++) {
        send_status(MSG_SCANNING_FILE, roots[i]);
        stopped = nftw(roots[i], visit, 32, FTW_PHYS | FTW_MOUNT | FTW_ACTIONRETVAL) == 1;
    }
    if (!stopped) record_finished_scan();
    /* The scan is over before its end is told, so a start made on hearing it is not refused. */
    pthread_mutex_lock(&lock);
    scan_running = 0;
    pthread_mutex_unlock(&lock);
    if (!stopped) {
        files_total = files_done;
        send_status(MSG_SCAN_FINISHED, "");
    }
}

static void *scan_worker(void *arg)
{
    for (;;) {
        pthread_mutex_lock(&lock);
        while (!scan_requested) pthread_cond_wait(&request_cond, &lock);
        scan_requested = 0;
        status_cb = requested_status_cb;
        result_cb = requested_result_cb;
        start_info = requested_info;
        threats_n = 0;
        files_total = files_done = 0;
        max_depth = 0;
        pthread_mutex_unlock(&lock);
        run_scan();
    }
    return NULL;
}

void StartScanFromUI(ScanStatusCallback on_status, ScanResultCallback on_result, ScanStartInfo info)
{
    pthread_mutex_lock(&lock);
    if (!scan_running && (scan_thread || pthread_create(&scan_thread, NULL, scan_worker, NULL) == 0)) {
        if (!eicar[0]) build_eicar();
        requested_status_cb = on_status;
        requested_result_cb = on_result;
        requested_info = info;
        scan_paused = scan_stop = 0;
        scan_running = scan_requested = 1;
        pthread_cond_signal(&request_cond);
    }
    pthread_mutex_unlock(&lock);
}

int CheckScannerRunningState(void) { return scan_running; }

void PauseResumeScanner(void)
{
    pthread_mutex_lock(&lock);
    if (scan_running) scan_paused = !scan_paused;
    pthread_cond_broadcast(&pause_cond);
    pthread_mutex_unlock(&lock);
}

void StopScanner(void)
{
    pthread_mutex_lock(&lock);
    scan_stop = 1;
    pthread_cond_broadcast(&pause_cond);
    pthread_mutex_unlock(&lock);
}

int LaunchWPFUI(void) { return 1; }
int CloseWPFUI(void) { return 1; }

int GetScannerGraphData(ScanGraphInfo *arr)
{
    pthread_mutex_lock(&lock);
    memcpy(arr, graph, graph_n * sizeof *graph);
    pthread_mutex_unlock(&lock);
    return graph_n > 0;
}

/* ---- scan history (kept oldest first, shown newest first) ---- */
uint32_t GetFullScanReportDataLength(void) { return (uint32_t)history_n; }

void ShowFullScanHistory(FullScanReport *arr, uint32_t len)
{
    pthread_mutex_lock(&lock);
    for (uint32_t i = 0; i < len && i < (uint32_t)history_n; i++) arr[i] = history[history_n - 1 - i];
    pthread_mutex_unlock(&lock);
}

/* The screen hands back what it still shows, in stored order: that becomes the history. */
void UpdateFullScanReportData(FullScanReport *arr, uint32_t len)
{
    pthread_mutex_lock(&lock);
    copy_list(history, &history_n, arr, (int)len, sizeof *arr);
    pthread_mutex_unlock(&lock);
}

/* ---- quarantine ---- */
static int next_backup_number = 1;

static void quarantine_dir(char *out, size_t cap)
{
    const char *tmp = getenv("TMPDIR");
    snprintf(out, cap, "%s/AuBKComDll-quarantine-%u", tmp && *tmp ? tmp : "/tmp", (unsigned)getuid());
    mkdir(out, 0700);
}

static int move_file(const char *from, const char *to)
{
    if (rename(from, to) == 0) return 0;
    if (errno != EXDEV) return -1;
    FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
    char buf[65536];
    size_t n;
    int err = !in || !out;
    while (!err && (n = fread(buf, 1, sizeof buf, in)) > 0) err = fwrite(buf, 1, n, out) != n;
    if (in) fclose(in);
    if (out && fclose(out)) err = 1;
    if (err) { unlink(to); return -1; }
    return unlink(from);
}

void DoManualQuarantine(uint32_t len, uint32_t *indexes, uint32_t total, uint32_t *result)
{
    char dir[PATH_MAX];
    quarantine_dir(dir, sizeof dir);
    pthread_mutex_lock(&lock);
    for (uint32_t k = 0; k < len; k++) {
        result[k] = 0;
        if (indexes[k] >= (uint32_t)threats_n || threats[indexes[k]].quarantined || quarantine_n >= MAX_ITEMS) continue;
        Threat *t = &threats[indexes[k]];
        char from[PATH_MAX], to[PATH_MAX];
        w_to_utf8(from, sizeof from, t->path);
        snprintf(to, sizeof to, "%s/%d-%d.qbk", dir, (int)getpid(), next_backup_number++);
        if (move_file(from, to) != 0) continue;
        QuarantainData *q = &quarantine[quarantine_n++];
        memset(q, 0, sizeof *q);
        q->Index = quarantine_n;
        w_copy(q->SpyName, 260, t->spy_name);
        w_copy(q->ThreatFilePath, 260, t->path);
        w_from_utf8(q->BackupFilePath, 260, to);
        now_text(q->DateTime, 260, "%Y-%m-%d %H:%M:%S");
        t->quarantined = 1;
        for (int i = 0; i < history_n; i++)
            if (w_eq(history[i].csPath, t->path)) history[i].iActionStatus = 1;
        result[k] = 1;
    }
    pthread_mutex_unlock(&lock);
}

int QuarantineDBCount(void) { return quarantine_n; }

void ReadQuarantineData(QuarantainData *arr, int size)
{
    pthread_mutex_lock(&lock);
    read_list(arr, size, quarantine, quarantine_n, sizeof *arr);
    pthread_mutex_unlock(&lock);
}

/* Recover moves the file back, exclude-recover also excludes its path, delete drops the backup.
 * RecoveredIndexArray receives the Index of each entry handled; RecoverLength their number. The
 * entries left are then numbered from 1 again, in stored order, as the quarantine screen renumbers
 * its rows (ThreatViewModel.ProcessSelectedThreadsForReindex). */
void RecoverData(QuarantainData *arr, int size, int *recover_len, int *recovered, int action)
{
    int done = 0;
    pthread_mutex_lock(&lock);
    for (int k = 0; k < size; k++) {
        int i;
        for (i = 0; i < quarantine_n && quarantine[i].Index != arr[k].Index; i++) ;
        if (i == quarantine_n) continue;
        QuarantainData *q = &quarantine[i];
        char backup[PATH_MAX], original[PATH_MAX];
        w_to_utf8(backup, sizeof backup, q->BackupFilePath);
        w_to_utf8(original, sizeof original, q->ThreatFilePath);
        int ok = action == ACTION_DELETE ? unlink(backup) == 0 || errno == ENOENT
                                         : move_file(backup, original) == 0;
        if (!ok) continue;
        if (action == ACTION_EXCLUDE_RECOVER) add_exclude(q->SpyID, q->SpyName, q->ThreatFilePath);
        if (recovered && done < *recover_len) recovered[done] = q->Index;
        done++;
        memmove(q, q + 1, (quarantine_n - i - 1) * sizeof *q);
        quarantine_n--;
    }
    for (int i = 0; i < quarantine_n; i++) quarantine[i].Index = i + 1;
    pthread_mutex_unlock(&lock);
    *recover_len = done;
}

void CloseRecoveryScanner(void) { }

/* ---- scheduler (kept, not run) ---- */
void CancelScheduler(void) { pthread_mutex_lock(&lock); scheduler.iScanSchStatus = 0; pthread_mutex_unlock(&lock); }

int GetSchedulerData(ScanSchedulerData *d)
{
    pthread_mutex_lock(&lock);
    *d = scheduler;
    pthread_mutex_unlock(&lock);
    return 1;
}

int SetSchedulerData(ScanSchedulerData d)
{
    pthread_mutex_lock(&lock);
    scheduler = d;
    scheduler.iScanSchStatus = 1;
    pthread_mutex_unlock(&lock);
    return 1;
}

/* ---- registration and login: never granted here ---- */
int CheckRegistrationStatus(void) { return 0; }
int GetLoginStatus(void) { return 0; }
int IsProductionMode(void) { return 0; }

/* Returns the registration status code: unregistered (0). The tokens are only held. */
int StoreRegTokens(const wchar16 *refresh, const wchar16 *reg_info, const wchar16 *exp_info)
{
    pthread_mutex_lock(&lock);
    w_copy(refresh_token.csToken, 4096, refresh);
    pthread_mutex_unlock(&lock);
    return 0;
}

void UpdateToken(const wchar16 *refresh, const wchar16 *reg_info, const wchar16 *exp_info)
{
    StoreRegTokens(refresh, reg_info, exp_info);
}

void GetRefreshToken(RefreshToken *t) { pthread_mutex_lock(&lock); *t = refresh_token; pthread_mutex_unlock(&lock); }

void LogOff(void) { pthread_mutex_lock(&lock); memset(&refresh_token, 0, sizeof refresh_token); pthread_mutex_unlock(&lock); }

int LogOut(void) { LogOff(); return 1; }
