/*
 * Treats the process as per-monitor DPI aware when the native accessor reports so for the current
 * process's main window handle.
 */
using System.Diagnostics;
using caltevia.Common.Dpi.Wpf.Contracts;
using caltevia.Common.Native.Model.Window;

namespace caltevia.Common.Dpi.Wpf
{
    public class DefaultDpiAwarenessProvider : IDpiAwarenessTypeProvider
    {
        public bool IsPerMonitorDpiAware()
        {
            return new Win32WindowDpiAccessor(Process.GetCurrentProcess().MainWindowHandle).IsWindowPerMonitorDpiAware();
        }
    }
}
