/*
 * Stand-in for Windows' user32.dll, which these Linux machines lack. The test build compiles it
 * into libuser32.so, where Mono's DllImport("user32.dll") finds it. It holds only the functions
 * that the library calls. It has no windows; DPI awareness contexts are the pseudo handles
 * -1 (unaware) to -5 (unaware, GDI scaled).
 */
#include <stdint.h>

#define DPI_AWARENESS_INVALID -1
#define DPI_AWARENESS_UNAWARE 0
#define DPI_AWARENESS_SYSTEM_AWARE 1
#define DPI_AWARENESS_PER_MONITOR_AWARE 2

static __thread intptr_t thread_dpi_context = -1;

intptr_t SetThreadDpiAwarenessContext(intptr_t dpi_context)
{
    if (dpi_context > -1 || dpi_context < -5)
    {
        return 0;
    }

    intptr_t previous = thread_dpi_context;
    thread_dpi_context = dpi_context;
    return previous;
}

intptr_t GetWindowDpiAwarenessContext(intptr_t hwnd)
{
    (void)hwnd;
    return 0;
}

int GetAwarenessFromDpiAwarenessContext(intptr_t value)
{
    switch (value)
    {
        case -1:
        case -5:
            return DPI_AWARENESS_UNAWARE;
        case -2:
            return DPI_AWARENESS_SYSTEM_AWARE;
        case -3:
        case -4:
            return DPI_AWARENESS_PER_MONITOR_AWARE;
        default:
            return DPI_AWARENESS_INVALID;
    }
}
