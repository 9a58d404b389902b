using System;
using System.Runtime.InteropServices;
using caltevia.Common.Dpi.Contracts;

namespace caltevia.Common.Dpi
{
    /// <summary>
    /// Sets the calling thread to per-monitor v2 DPI awareness until the returned scope is disposed.
    /// </summary>
    public class ThreadDpiAwarenessEqualizer : IThreadDpiAwarenessEqualizer
    {
        private static readonly IntPtr DpiAwarenessContextPerMonitorAwareV2 = new IntPtr(-4);

        public IDisposable TemporaryEqualizeWithPerMonitorV2()
        {
            return new ThreadDpiAwarenessScope(SetThreadDpiAwarenessContext(DpiAwarenessContextPerMonitorAwareV2));
        }

        [DllImport("user32.dll")]
        internal static extern IntPtr SetThreadDpiAwarenessContext(IntPtr dpiContext);
    }
}
