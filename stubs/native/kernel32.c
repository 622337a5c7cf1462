/* Stand-in for kernel32.dll's CallNamedPipe, with the maker's system service on its pipe
   \\.\pipe\simple, which this machine lacks. The service keeps the firmware's WMI values in this
   process: each starts at 0 and holds only what callers stored.
     root\WMI:Q:<class>:<item>:<index>          replies the value as decimal text
     root\WMI:S:<class>:<item>:<index>:<value>  stores the value
   Any other request gets an empty reply; any other pipe fails as a missing pipe does. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_VALUES 256
#define QUERY "root\\WMI:Q:"
#define STORE "root\\WMI:S:"

static struct { char key[128]; long long value; } values[MAX_VALUES];
static int count;

static long long *find(const char *key, int create)
{
    for (int i = 0; i < count; i++)
        if (strcmp(values[i].key, key) == 0)
            return &values[i].value;
    if (!create || count == MAX_VALUES || strlen(key) >= sizeof values[0].key)
        return NULL;
    strcpy(values[count].key, key);
    return &values[count++].value;
}

int CallNamedPipe(const char *name, const char *in, unsigned int inSize, char *out,
                  unsigned int outSize, unsigned int *read, unsigned int timeout)
{
    char request[512], reply[32] = "";
    if (strcmp(name, "\\\\.\\pipe\\simple") != 0)
    {
        errno = ENOENT;
        return 0;
    }
    size_t n = inSize < sizeof request ? inSize : sizeof request - 1;
    memcpy(request, in, n);
    request[n] = '\0';

    if (strncmp(request, QUERY, strlen(QUERY)) == 0)
    {
        long long *value = find(request + strlen(QUERY), 0);
        snprintf(reply, sizeof reply, "%lld", value ? *value : 0);
    }
    else if (strncmp(request, STORE, strlen(STORE)) == 0)
    {
        char *last = strrchr(request, ':');
        if (last > request + strlen(STORE))
        {
            *last = '\0';
            long long *value = find(request + strlen(STORE), 1);
            if (value)
                *value = strtoll(last + 1, NULL, 10);
        }
    }

    size_t len = strlen(reply) + 1;
    if (len > outSize)
        len = outSize;
    memcpy(out, reply, len);
    if (len > 0)
        out[len - 1] = '\0';
    *read = (unsigned int)len;
    return 1;
}
