/* Stand-in for the one function of Windows' user32 that the plug-in calls (modDebug.Initialize).
   Mono has no user32; it finds this libuser32.so beside the program for "user32.dll".
   FindWindow answers "no such window", so the optional debug tracer stays off. */
#include <stddef.h>

void *FindWindow(int lpClassName, const void *lpWindowName)
{
    (void)lpClassName;
    (void)lpWindowName;
    return NULL;
}
