/*
 * Answers whether one window is per-monitor DPI aware, by asking user32 for the window's awareness
 * context and reducing that context to an awareness level.
 */
using System;
using System.Runtime.InteropServices;

namespace caltevia.Common.Native.Model.Window
{
    /// <summary>
    /// Reads the DPI awareness of a Win32 window.
    /// </summary>
    public class Win32WindowDpiAccessor
    {
        private const int DpiAwarenessPerMonitorAware = 2;
        private readonly IntPtr _windowHandle;

        public Win32WindowDpiAccessor(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
        }

        public bool IsWindowPerMonitorDpiAware()
        {
            // Comparing the reduced level, not the context handle, lets any context at the
            // per-monitor level pass.
            return GetAwarenessFromDpiAwarenessContext(GetWindowDpiAwarenessContext(_windowHandle)) == DpiAwarenessPerMonitorAware;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDpiAwarenessContext(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern int GetAwarenessFromDpiAwarenessContext(IntPtr value);
    }
}
