/*
 * Stand-in for the native VMS adapter library (VMSAdapter.dll) that 022's VMSAdapterWrapper calls.
 * Built by 022's project with gcc as libVMSAdapter.so. InitializeVMSAdapter reads its VMSs from
 * VMSAdapter.txt beside the library (address, port, user, password, cameras); a plugin logs on to
 * the VMS its connection XML names and lists that VMS's cameras. It sends small generated BMP
 * frames through the frame callback and reads the duration of AVI clips from their main header.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <pthread.h>

typedef void (*frame_cb)(unsigned int size, double ts, unsigned int request_id);

#define VI_OK 0
#define VI_FOUND_NONE ((int)0xA0000003)
#define VI_NOT_INITIALIZED ((int)0xA0000004)
#define VI_BUFFER_TOO_SMALL ((int)0xA0000009)
#define VI_FAILED_TO_CONNECT ((int)0xA000000B)
#define VI_LOGIN_FAIL ((int)0xA000000D)
#define VI_LOAD_FILE ((int)0xA000001D)
#define VI_INVALID_PARAMETER ((int)0x80070057)

#define MAX_PLUGINS 16
#define MAX_VMS 16
#define MAX_CAMERAS 16
#define FILE_CAMERA MAX_CAMERAS
#define W 64
#define H 48
#define FRAME_SIZE (54 + W * H * 3)

/* One line of VMSAdapter.txt; '*' as port, user or password takes any value. */
struct vms { char address[256], port[16], user[64], password[64]; int camera_count; char cameras[MAX_CAMERAS][2][64]; };
static struct vms vmss[MAX_VMS];
static int vms_count;

/* vms is the index of the VMS the plugin logged on to last, -1 for none. */
struct plugin { char guid[64]; volatile int generation; int vms; };
static struct plugin plugins[MAX_PLUGINS];
static int plugin_count;
static int initialized;
static char last_error[512];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static struct plugin *find_plugin(const char *guid)
{
    for (int i = 0; guid && i < plugin_count; i++)
        if (strcasecmp(plugins[i].guid, guid) == 0)
            return &plugins[i];
    return NULL;
}

static int fail(int code, const char *text, const char *arg)
{
    snprintf(last_error, sizeof last_error, text, arg ? arg : "");
    return code;
}

static int put(char *out, int size, const char *text)
{
    if ((int)strlen(text) + 1 > size)
        return VI_BUFFER_TOO_SMALL;
    strcpy(out, text);
    return VI_OK;
}

/* Lines: address port user password name=id ...; blank lines and lines starting with '#' are skipped. */
int InitializeVMSAdapter(const char *plugin_path)
{
    Dl_info self;
    char path[1024], line[4096], *save, *t;
    if (!dladdr((void *)InitializeVMSAdapter, &self) || !self.dli_fname)
        self.dli_fname = "";
    const char *slash = strrchr(self.dli_fname, '/');
    snprintf(path, sizeof path, "%.*sVMSAdapter.txt", slash ? (int)(slash + 1 - self.dli_fname) : 0, self.dli_fname);
    FILE *f = fopen(path, "r");
    if (!f)
        return fail(VI_LOAD_FILE, "cannot read the VMS list '%s'", path);
    for (vms_count = 0; vms_count < MAX_VMS && fgets(line, sizeof line, f);) {
        struct vms *v = &vmss[vms_count];
        memset(v, 0, sizeof *v);
        if (sscanf(line, "%255s %15s %63s %63s", v->address, v->port, v->user, v->password) < 4 || v->address[0] == '#')
            continue;
        strtok_r(line, " \t\r\n", &save);
        for (int i = 0; i < 3; i++)
            strtok_r(NULL, " \t\r\n", &save);
        while ((t = strtok_r(NULL, " \t\r\n", &save)) && v->camera_count < MAX_CAMERAS && strchr(t, '=')) {
            *strchr(t, '=') = 0;
            snprintf(v->cameras[v->camera_count][0], 64, "%s", t);
            snprintf(v->cameras[v->camera_count++][1], 64, "%s", t + strlen(t) + 1);
        }
        vms_count++;
    }
    fclose(f);
    initialized = 1;
    return VI_OK;
}

int ShutdownVMSAdapter(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < plugin_count; i++)
        plugins[i].generation++;
    plugin_count = 0;
    initialized = 0;
    pthread_mutex_unlock(&lock);
    return VI_OK;
}

/* The value of the first parameter whose name holds (or, exact, equals) key; "" when none. */
static void param(const char *xml, const char *key, int exact, char *out, size_t size)
{
    char name[128];
    out[0] = 0;
    for (const char *n = xml; n && (n = strstr(n, "Name")); n++) {
        const char *q = strchr(n, '"'), *v = q ? strstr(q, "Value=\"") : NULL;
        if (v && sscanf(q + 1, "%127[^\"]", name) == 1 && (exact ? strcmp(name, key) == 0 : strstr(name, key) != NULL)) {
            snprintf(out, size, "%.*s", (int)strcspn(v + 7, "\""), v + 7);
            return;
        }
    }
}

static int any_or(const char *want, const char *given)
{
    return strcmp(want, "*") == 0 || strcmp(want, given) == 0;
}

/* The server address is the value of the first parameter of the connection XML; the first VMS
 * line with that address and port takes the log-on, which its user and password must match. */
int InitializePlugin(const char *guid, const char *xml)
{
    char address[256] = "", port[16], user[64], password[64];
    int found = -1;
    if (!initialized)
        return fail(VI_NOT_INITIALIZED, "adapter not initialized%s", NULL);
    if (!guid)
        return fail(VI_INVALID_PARAMETER, "no plugin guid%s", NULL);
    const char *v = xml ? strstr(xml, "Value=\"") : NULL;
    if (v)
        sscanf(v + 7, "%255[^\"]", address);
    param(xml, "Port", 0, port, sizeof port);
    param(xml, "User", 1, user, sizeof user);
    param(xml, "Password", 1, password, sizeof password);
    for (int i = 0; xml && found < 0 && i < vms_count; i++)
        if (strcmp(vmss[i].address, address) == 0 && any_or(vmss[i].port, port))
            found = i;
    if (xml && found < 0)
        return fail(VI_FAILED_TO_CONNECT, "cannot reach VMS server '%s'", address);
    if (xml && !(any_or(vmss[found].user, user) && any_or(vmss[found].password, password)))
        return fail(VI_LOGIN_FAIL, "VMS server '%s' refused the log-on: wrong user or password", address);
    pthread_mutex_lock(&lock);
    struct plugin *p = find_plugin(guid);
    if (!p && plugin_count < MAX_PLUGINS)
        snprintf((p = &plugins[plugin_count++])->guid, sizeof plugins[0].guid, "%s", guid);
    if (p)
        p->vms = found;
    pthread_mutex_unlock(&lock);
    return VI_OK;
}

int GetVMSPluginsList(int size, char *out)
{
    char text[MAX_PLUGINS * 80 + 32] = "<plugins>";
    for (int i = 0; i < plugin_count; i++)
        sprintf(text + strlen(text), "<plugin guid=\"%s\"/>", plugins[i].guid);
    strcat(text, "</plugins>");
    return put(out, size, text);
}

int GetVMSCamerasList(const char *guid, int size, char *out)
{
    char text[MAX_CAMERAS * 160 + 32] = "<cameras>";
    struct plugin *p = find_plugin(guid);
    if (!p)
        return fail(VI_NOT_INITIALIZED, "plugin %s not initialized", guid);
    for (int i = 0; p->vms >= 0 && i < vmss[p->vms].camera_count; i++)
        sprintf(text + strlen(text), "<camera name=\"%s\" id=\"%s\"/>", vmss[p->vms].cameras[i][0], vmss[p->vms].cameras[i][1]);
    strcat(text, "</cameras>");
    return put(out, size, text);
}

/* A camera of the plugin's VMS, or a file id file:///path?offsetSeconds whose path part is
 * returned in path. */
static int camera_index(const struct plugin *p, const char *id, char *path, size_t path_size)
{
    for (int i = 0; p && p->vms >= 0 && id && i < vmss[p->vms].camera_count; i++)
        if (strcmp(id, vmss[p->vms].cameras[i][1]) == 0)
            return i;
    if (id && strncmp(id, "file:///", 8) == 0) {
        snprintf(path, path_size, "%s", id + 8);
        path[strcspn(path, "?")] = 0;
        return access(path, R_OK) == 0 ? FILE_CAMERA : -1;
    }
    return -1;
}

static void le32(unsigned char *p, unsigned int v)
{
    p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24;
}

/* A 24-bit bottom-up BMP: the camera gives the colour, a bar moves with the frame time. */
static void make_frame(unsigned char *buf, int camera, double ts)
{
    memset(buf, 0, 54);
    buf[0] = 'B'; buf[1] = 'M';
    le32(buf + 2, FRAME_SIZE); le32(buf + 10, 54); le32(buf + 14, 40);
    le32(buf + 18, W); le32(buf + 22, H);
    buf[26] = 1; buf[28] = 24;
    le32(buf + 34, W * H * 3);
    int bar = (int)(ts * 10) % W;
    for (int y = 0; y < H; y++)
        for (int x = 0; x < W; x++) {
            unsigned char *p = buf + 54 + (y * W + x) * 3;
            int on = x == bar;
            p[0] = on ? 255 : 60 * (camera % 4);
            p[1] = on ? 255 : 120;
            p[2] = on ? 255 : 200 - 50 * (camera % 4);
        }
}

/* One frame for an instant, else ten a second in real time until the end or a stop. */
int GetRecordedFrames(const char *guid, unsigned int request_id, const char *camera_id, double start,
                      double end, unsigned char *buf, unsigned int buf_size, frame_cb cb)
{
    char path[1024];
    struct plugin *p = find_plugin(guid);
    if (!p)
        return fail(VI_NOT_INITIALIZED, "plugin %s not initialized", guid);
    int camera = camera_index(p, camera_id, path, sizeof path);
    if (camera < 0)
        return fail(VI_FOUND_NONE, "no video for camera '%s'", camera_id);
    if (buf_size < FRAME_SIZE)
        return VI_BUFFER_TOO_SMALL;
    int generation = p->generation;
    for (double ts = start; ts <= end && generation == p->generation; ts += 0.1) {
        make_frame(buf, camera, ts);
        cb(FRAME_SIZE, ts, request_id);
        if (ts + 0.1 <= end)
            usleep(100000);
    }
    return VI_OK;
}

int StopCurrentPlayback(const char *guid)
{
    struct plugin *p = find_plugin(guid);
    if (p)
        p->generation++;
    return VI_OK;
}

int GetLastErrorString(const char *guid, int size, char *out)
{
    return put(out, size, last_error);
}

static unsigned int rd32(const unsigned char *p)
{
    return p[0] | p[1] << 8 | p[2] << 16 | (unsigned int)p[3] << 24;
}

/* Duration of an AVI clip: frames times microseconds per frame, from the 'avih' header. */
int GetRecordingProperties(const char *guid, const char *camera_id, int size, char *out)
{
    char path[1024], text[256];
    unsigned char head[256];
    if (camera_index(NULL, camera_id, path, sizeof path) != FILE_CAMERA)
        return fail(VI_LOAD_FILE, "cannot open clip '%s'", camera_id);
    FILE *f = fopen(path, "rb");
    size_t n = f ? fread(head, 1, sizeof head, f) : 0;
    if (f)
        fclose(f);
    unsigned char *avih = n >= 12 && memcmp(head, "RIFF", 4) == 0 && memcmp(head + 8, "AVI ", 4) == 0
        ? memmem(head, n, "avih", 4) : NULL;
    if (!avih || avih + 28 > head + n)
        return fail(VI_LOAD_FILE, "not an AVI clip: '%s'", path);
    unsigned long long ms = (unsigned long long)rd32(avih + 8) * rd32(avih + 24) / 1000;
    snprintf(text, sizeof text, "<properties><property name=\"Duration_msec\" value=\"%llu\"/></properties>", ms);
    return put(out, size, text);
}
