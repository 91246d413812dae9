/*
 * Stand-in for IntraOralBridge.dll, the X-ray sensor bridge that
 * 001_Traversal/src/IntraOralCapture/SensorBridge.cs calls through P/Invoke.
 *
 * The sensor is the folder named by the environment variable TRAVERSAL_SENSOR_DIR. CheckSensor
 * reports it ready when the folder holds image files. StartCapture arms the sensor: each image
 * file of the folder (in byte order of the names) is an exposure, delivered once, in turn, as its
 * encoded bytes, on a worker thread, through the callback set with SetImageReceivedCallback; when
 * all have been delivered the armed sensor waits. Cancel drops the exposures not delivered yet
 * (the next StartCapture delivers them) and leaves the sensor idle.
 *
 * The sensor information is a SAFEARRAY of strings on Windows; this bridge has none and
 * writes a null array. (Mono on Linux does not marshal SAFEARRAY parameters and throws before
 * calling it.)
 */
#include <dirent.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#if defined(__i386__)
#define BRIDGE_CALLBACK __attribute__((stdcall))
#else
#define BRIDGE_CALLBACK
#endif

#define STATE_IDLE 3072
#define STATE_READY 3073
#define STATE_CAPTURING 3074
#define STATE_ERROR 3075

#define SENSOR_DIR_VARIABLE "TRAVERSAL_SENSOR_DIR"

typedef void (BRIDGE_CALLBACK *image_received_callback)(void *image_buffer, int image_size);

static pthread_mutex_t bridge_lock = PTHREAD_MUTEX_INITIALIZER;
static image_received_callback image_callback;
static int state = STATE_IDLE;
static pthread_t worker;
static int worker_running;
static int cancel_requested;
/* The folder whose exposures are being delivered, and how many of them have been. */
static char exposed_folder[4096];
static size_t exposed;

static const char *const image_extensions[] = { ".bmp", ".png", ".jpg", ".jpeg", ".gif", ".tif", ".tiff", NULL };

static int is_image_file(const char *name)
{
    const char *dot = strrchr(name, '.');
    if (dot == NULL)
    {
        return 0;
    }
    for (int i = 0; image_extensions[i] != NULL; i++)
    {
        if (strcasecmp(dot, image_extensions[i]) == 0)
        {
            return 1;
        }
    }
    return 0;
}

static int compare_names(const void *first, const void *second)
{
    return strcmp(*(char *const *)first, *(char *const *)second);
}

static void free_names(char **names, size_t count)
{
    for (size_t i = 0; i < count; i++)
    {
        free(names[i]);
    }
    free(names);
}

/* The image file names of the sensor folder, sorted; NULL (count 0) when there are none. */
static char **list_images(const char *folder, size_t *count)
{
    *count = 0;
    DIR *directory = opendir(folder);
    if (directory == NULL)
    {
        return NULL;
    }

    char **names = NULL;
    size_t capacity = 0;
    struct dirent *entry;
    while ((entry = readdir(directory)) != NULL)
    {
        if (entry->d_name[0] == '.' || !is_image_file(entry->d_name))
        {
            continue;
        }
        if (*count == capacity)
        {
            size_t grown = capacity == 0 ? 16 : capacity * 2;
            char **larger = realloc(names, grown * sizeof(char *));
            if (larger == NULL)
            {
                break;
            }
            names = larger;
            capacity = grown;
        }
        names[*count] = strdup(entry->d_name);
        if (names[*count] == NULL)
        {
            break;
        }
        (*count)++;
    }
    closedir(directory);

    if (*count == 0)
    {
        free(names);
        return NULL;
    }
    qsort(names, *count, sizeof(char *), compare_names);
    return names;
}

static const char *sensor_folder(void)
{
    const char *folder = getenv(SENSOR_DIR_VARIABLE);
    return (folder == NULL || folder[0] == '\0') ? NULL : folder;
}

static void set_state(int value)
{
    pthread_mutex_lock(&bridge_lock);
    state = value;
    pthread_mutex_unlock(&bridge_lock);
}

static int read_file(const char *path, unsigned char **data, long *size)
{
    FILE *file = fopen(path, "rb");
    if (file == NULL)
    {
        return 0;
    }
    int ok = 0;
    if (fseek(file, 0, SEEK_END) == 0)
    {
        long length = ftell(file);
        if (length >= 0 && length <= 0x7fffffffL && fseek(file, 0, SEEK_SET) == 0)
        {
            *data = malloc(length > 0 ? (size_t)length : 1);
            if (*data != NULL && fread(*data, 1, (size_t)length, file) == (size_t)length)
            {
                *size = length;
                ok = 1;
            }
            else
            {
                free(*data);
                *data = NULL;
            }
        }
    }
    fclose(file);
    return ok;
}

struct capture_job
{
    char **paths;
    size_t count;
};

static void *capture_worker(void *argument)
{
    struct capture_job *job = argument;

    for (size_t i = 0; i < job->count; i++)
    {
        unsigned char *data = NULL;
        long size = 0;
        if (!read_file(job->paths[i], &data, &size))
        {
            continue;
        }

        pthread_mutex_lock(&bridge_lock);
        int cancelled = cancel_requested;
        image_received_callback callback = image_callback;
        pthread_mutex_unlock(&bridge_lock);

        if (cancelled)
        {
            free(data);
            break;
        }
        if (callback != NULL)
        {
            callback(data, (int)size);
        }
        free(data);
        pthread_mutex_lock(&bridge_lock);
        exposed++;
        pthread_mutex_unlock(&bridge_lock);
    }

    set_state(STATE_READY);
    free_names(job->paths, job->count);
    free(job);
    return NULL;
}

/* Waits for the previous capture's worker, unless called from that worker (inside a callback). */
static void join_worker(void)
{
    pthread_t previous;
    pthread_mutex_lock(&bridge_lock);
    int running = worker_running;
    previous = worker;
    if (running && pthread_equal(previous, pthread_self()))
    {
        /* The worker cleans up after itself when it ends. */
        pthread_detach(previous);
        worker_running = 0;
        pthread_mutex_unlock(&bridge_lock);
        return;
    }
    worker_running = 0;
    pthread_mutex_unlock(&bridge_lock);
    if (running)
    {
        pthread_join(previous, NULL);
    }
}

void SetImageReceivedCallback(image_received_callback callback)
{
    pthread_mutex_lock(&bridge_lock);
    image_callback = callback;
    pthread_mutex_unlock(&bridge_lock);
}

void Cancel(void)
{
    pthread_mutex_lock(&bridge_lock);
    cancel_requested = 1;
    pthread_mutex_unlock(&bridge_lock);
    join_worker();
    /* A cancelled sensor is disarmed: back to idle until the next StartCapture. */
    set_state(STATE_IDLE);
}

void CheckSensor(void)
{
    const char *folder = sensor_folder();
    size_t count = 0;
    char **names = folder == NULL ? NULL : list_images(folder, &count);
    free_names(names, count);

    if (count == 0)
    {
        set_state(STATE_ERROR);
        return;
    }
    set_state(STATE_READY);
}

void GetSensorInfo(void **sensor_info_list)
{
    if (sensor_info_list != NULL)
    {
        *sensor_info_list = NULL;
    }
}

int GetState(void)
{
    pthread_mutex_lock(&bridge_lock);
    int value = state;
    pthread_mutex_unlock(&bridge_lock);
    return value;
}

void StartCapture(int sensor_index, int customer_index, void *hwnd)
{
    (void)customer_index;
    (void)hwnd;

    pthread_mutex_lock(&bridge_lock);
    int busy = worker_running && state == STATE_CAPTURING;
    pthread_mutex_unlock(&bridge_lock);
    if (busy)
    {
        return;
    }
    join_worker();

    const char *folder = sensor_folder();
    size_t count = 0;
    char **names = folder == NULL ? NULL : list_images(folder, &count);
    if (count == 0 || sensor_index < 0)
    {
        free_names(names, count);
        set_state(STATE_ERROR);
        return;
    }

    pthread_mutex_lock(&bridge_lock);
    if (strcmp(exposed_folder, folder) != 0)
    {
        snprintf(exposed_folder, sizeof exposed_folder, "%s", folder);
        exposed = 0;
    }
    size_t first = exposed;
    pthread_mutex_unlock(&bridge_lock);
    if (first >= count)
    {
        free_names(names, count);
        set_state(STATE_CAPTURING);
        return;
    }

    struct capture_job *job = malloc(sizeof *job);
    if (job == NULL)
    {
        free_names(names, count);
        set_state(STATE_ERROR);
        return;
    }
    job->count = 0;
    job->paths = malloc(count * sizeof(char *));
    for (size_t i = first; job->paths != NULL && i < count; i++)
    {
        size_t length = strlen(folder) + 1 + strlen(names[i]) + 1;
        job->paths[job->count] = malloc(length);
        if (job->paths[job->count] == NULL)
        {
            break;
        }
        snprintf(job->paths[job->count], length, "%s/%s", folder, names[i]);
        job->count++;
    }
    free_names(names, count);

    pthread_mutex_lock(&bridge_lock);
    cancel_requested = 0;
    state = STATE_CAPTURING;
    if (pthread_create(&worker, NULL, capture_worker, job) == 0)
    {
        worker_running = 1;
        pthread_mutex_unlock(&bridge_lock);
        return;
    }
    state = STATE_ERROR;
    pthread_mutex_unlock(&bridge_lock);
    free_names(job->paths, job->count);
    free(job);
}
