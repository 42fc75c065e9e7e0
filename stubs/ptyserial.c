/*
 * Serial device stand-in for runs and tests on Linux, loaded with LD_PRELOAD.
 * Mono's SerialPort.Open sets the modem lines with TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC,
 * which the kernel refuses on a pseudo-terminal (ENOTTY). Where the kernel says ENOTTY to
 * one of those four, this library answers it from one word kept for the process, so that
 * SerialPort opens one end of a socat pty pair. Every other call goes to the real ioctl.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int modem_lines;

int ioctl( int fd, unsigned long request, ... )
{
    static int ( *real_ioctl )( int, unsigned long, void * );
    va_list ap;
    va_start( ap, request );
    int *arg = va_arg( ap, int * );
    va_end( ap );

    if ( !real_ioctl ) real_ioctl = dlsym( RTLD_NEXT, "ioctl" );

    int ret = real_ioctl( fd, request, arg );
    if ( ret != -1 || errno != ENOTTY ) return ret;

    switch ( request )
    {
        case TIOCMGET: *arg = modem_lines; return 0;
        case TIOCMSET: modem_lines = *arg; return 0;
        case TIOCMBIS: modem_lines |= *arg; return 0;
        case TIOCMBIC: modem_lines &= ~*arg; return 0;
    }
    return ret;
}
