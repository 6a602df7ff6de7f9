/*
 * Stand-in for the modem-control lines (DTR, RTS, ...) of a serial port, for trying and testing
 * brivalio on a socat pty pair. A pty has no such lines: the modem-control ioctls fail on it with
 * "Inappropriate ioctl for device", and Mono's SerialPort.Open and DtrEnable/RtsEnable throw.
 * Preloaded with LD_PRELOAD, this lets those ioctls succeed on a terminal (all lines read low);
 * every other call goes on to the C library as it is.
 *   gcc -shared -fPIC -o stubs/modem_lines.so stubs/modem_lines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (real_ioctl == NULL)
    {
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    }
    result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL) && isatty(fd)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = 0;
        }
        result = 0;
    }
    return result;
}
