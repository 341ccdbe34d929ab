/* Stand-in for Windows' kernel32.dll: only the functions MOHAAC imports, over /proc.
 * A process handle is the process id. */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>
#include <unistd.h>

unsigned int GetTickCount(void) {
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (unsigned int)(ts.tv_sec * 1000u + ts.tv_nsec / 1000000);
}

void ExitProcess(unsigned int code) { exit((int)code); }

intptr_t OpenProcess(int desired, int inherit, int pid) {
    char path[64];
    snprintf(path, sizeof path, "/proc/%d", pid);
    return pid > 0 && access(path, F_OK) == 0 ? pid : 0;
}

int CloseHandle(intptr_t handle) { return 1; }

int QueryFullProcessImageName(intptr_t process, int flags, char *buf, int *size) {
    char link[64];
    snprintf(link, sizeof link, "/proc/%d/exe", (int)process);
    ssize_t n = readlink(link, buf, *size - 1);
    if (n < 0) return 0;
    buf[n] = 0;
    *size = (int)n;
    return 1;
}

int ReadProcessMemory(intptr_t process, intptr_t address, void *buffer, int size, int *read) {
    char path[64];
    snprintf(path, sizeof path, "/proc/%d/mem", (int)process);
    int fd = open(path, O_RDONLY);
    if (fd < 0) return 0;
    ssize_t n = pread(fd, buffer, size, (off_t)address);
    close(fd);
    if (read) *read = n < 0 ? 0 : (int)n;
    return n == size;
}
