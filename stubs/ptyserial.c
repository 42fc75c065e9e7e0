/*
 * Serial device stand-in for runs and tests on Linux, loaded with LD_PRELOAD.
 * Mono's SerialPort.Open sets the modem lines with TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC,
 * which the kernel refuses on a pseudo-terminal (ENOTTY). Where the kernel says ENOTTY to
 * one of those four, this library answers it from one word kept for the process, so that
 * SerialPort opens one end of a socat pty pair. Every other call goes to the real ioctl.
 * A pseudo-terminal keeps no parity and no character size, and glibc's tcsetattr reports
 * EINVAL when it reads them back changed; on a pseudo-terminal this library then asks again
 * with the framing the terminal keeps (eight bits, no parity). It emulates no framing: the
 * pair carries the bytes as they are. Any other failure still fails.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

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

int tcsetattr( int fd, int action, const struct termios *termios_p )
{
    static int ( *real_tcsetattr )( int, int, const struct termios * );
    char name[ 64 ];

    if ( !real_tcsetattr ) real_tcsetattr = dlsym( RTLD_NEXT, "tcsetattr" );

    int ret = real_tcsetattr( fd, action, termios_p );
    if ( ret != -1 || errno != EINVAL ) return ret;
    if ( ttyname_r( fd, name, sizeof name ) != 0 || strncmp( name, "/dev/pts/", 9 ) != 0 )
    {
        errno = EINVAL;
        return ret;
    }

    struct termios kept = *termios_p;
    kept.c_cflag = ( kept.c_cflag & ~( CSIZE | PARENB ) ) | CS8 | CREAD;
    return real_tcsetattr( fd, action, &kept );
}
