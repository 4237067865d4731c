/* Stand-in for the app's Android native library javabridge: the maker's apps installed on this
   device and the device's parameters, each as query text. No app of the maker is installed on
   this machine; the parameters come from uname. */
#include <ctype.h>
#include <stdio.h>
#include <sys/utsname.h>

static char userParams[1024];

const char *getOwnApps(void)
{
	return "";
}

/* Keeps letters, digits, dots, dashes and underscores, so that no value breaks the query. */
static void clean(char *s)
{
	char *to = s;
	for (; *s; s++)
		if (isalnum((unsigned char)*s) || *s == '.' || *s == '-' || *s == '_')
			*to++ = *s;
	*to = 0;
}

const char *getUserParams(void)
{
	struct utsname u;
	if (uname(&u) != 0)
		return "";
	clean(u.sysname);
	clean(u.release);
	clean(u.machine);
	clean(u.nodename);
	snprintf(userParams, sizeof userParams, "sysos=%s&vers_rel=%s&build_model=%s&build_host=%s",
		u.sysname, u.release, u.machine, u.nodename);
	return userParams;
}
