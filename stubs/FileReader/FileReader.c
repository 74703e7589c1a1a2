/*
 * Stand-in for the native file reader library (FileReader.dll) that 008's FileReaderWrapper calls.
 * Built by 008's project with gcc as libFileReader.so. It finds the file an agent recorded at a
 * time and the offset into it from a recorder history file: the MJPEG recorder history when one
 * is given, else FileReader.ini in the current directory. The history has one section per agent
 * port and one line per recorded file, from its start time (epoch seconds) to its path:
 *   [4010]
 *   1700000000=/records/4010/a.avi
 * The latest file started at or before the time is taken. Results: 0, -1 no file for the time,
 * -2 history unreadable, -3 file cannot be opened.
 */
#include <stdio.h>
#include <string.h>
#include <stdlib.h>

int QueryVideoPosition(unsigned int amp_port, unsigned int epoch_seconds, unsigned int milliseconds,
                       const char *history_file, char *path, unsigned int *path_len, unsigned int *offset_ms)
{
    char line[2048], best[2048] = "";
    unsigned long best_start = 0;
    int in_section = 0, found = 0;
    FILE *f = fopen(history_file ? history_file : "FileReader.ini", "r");
    if (!f)
        return -2;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '[') {
            in_section = strtoul(line + 1, NULL, 10) == amp_port;
            continue;
        }
        char *eq = strchr(line, '=');
        if (!in_section || !eq)
            continue;
        unsigned long start = strtoul(line, NULL, 10);
        if (start <= epoch_seconds && (!found || start >= best_start)) {
            found = 1;
            best_start = start;
            snprintf(best, sizeof best, "%s", eq + 1);
        }
    }
    fclose(f);
    if (!found)
        return -1;
    FILE *video = fopen(best, "rb");
    if (!video)
        return -3;
    fclose(video);
    unsigned int len = strlen(best);
    if (len > *path_len)
        len = *path_len;
    memcpy(path, best, len);
    *path_len = len;
    *offset_ms = (epoch_seconds - best_start) * 1000 + milliseconds;
    return 0;
}
