/* Stand-in for a serial adapter's modem lines, for Mono's SerialPort on a pseudo-terminal.
 * Mono sets DTR/RTS with ioctl TIOCMGET/TIOCMSET when it opens a port; a Linux pty refuses
 * both with ENOTTY, so SerialPort.Open() fails there. Loaded with LD_PRELOAD, this answers
 * them where the descriptor refuses them (TIOCMGET: no lines set; TIOCMSET: done) and passes
 * every other ioctl on untouched.
 * Build: gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
