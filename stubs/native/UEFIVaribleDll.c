/* Stand-in for the maker's UEFIVaribleDll.dll: the notebook's firmware variables, which this
   machine lacks, kept in this process. None exists until a caller sets it. */
#include <string.h>

#define MAX_VARIABLES 16
#define MAX_SIZE 4096

static struct { char name[128]; char guid[64]; int len; unsigned char data[MAX_SIZE]; } variables[MAX_VARIABLES];

static int find(const char *name, const char *guid)
{
    for (int i = 0; i < MAX_VARIABLES; i++)
        if (variables[i].len > 0 && strcmp(variables[i].name, name) == 0 && strcmp(variables[i].guid, guid) == 0)
            return i;
    return -1;
}

/* Copies the variable into box and returns its length, 0 where there is none. */
int GetUEFIVariableEx(const char *name, const char *guid, unsigned char *box)
{
    int i = find(name, guid);
    if (i < 0)
        return 0;
    memcpy(box, variables[i].data, variables[i].len);
    return variables[i].len;
}

/* Stores len bytes of box; a length of 0 deletes the variable, as firmware does. */
int SetUEFIVariableEx(const char *name, const char *guid, const unsigned char *box, int len)
{
    int i = find(name, guid);
    if (len <= 0)
    {
        if (i >= 0)
            variables[i].len = 0;
        return 1;
    }
    for (int j = 0; i < 0 && j < MAX_VARIABLES; j++)
        if (variables[j].len == 0)
            i = j;
    if (i < 0 || len > MAX_SIZE || strlen(name) >= sizeof variables[0].name || strlen(guid) >= sizeof variables[0].guid)
        return 0;
    strcpy(variables[i].name, name);
    strcpy(variables[i].guid, guid);
    memcpy(variables[i].data, box, len);
    variables[i].len = len;
    return 1;
}
