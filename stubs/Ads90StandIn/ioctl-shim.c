// Stands in for a real serial port under Mono: SerialPort sets DTR/RTS and break through ioctls
// that a pty refuses; loaded with LD_PRELOAD, those ioctls succeed on a pty as on a port.
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
int ioctl(int fd, unsigned long req, ...)
{
	static int (*real)(int, unsigned long, void *);
	va_list ap;
	va_start(ap, req);
	void *arg = va_arg(ap, void *);
	va_end(ap);
	if (!real)
		real = dlsym(RTLD_NEXT, "ioctl");
	int r = real(fd, req, arg);
	if (r < 0 && errno == ENOTTY && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC || req == TIOCSBRK || req == TIOCCBRK)) {
		if (req == TIOCMGET)
			*(int *)arg = 0;
		return 0;
	}
	return r;
}
