using System;

namespace caltevia.Common.Dpi
{
    /// <summary>
    /// Restores the thread's previous DPI awareness context when disposed.
    /// </summary>
    internal class ThreadDpiAwarenessScope : IDisposable
    {
        private readonly IntPtr _previousDpiContext;

        public ThreadDpiAwarenessScope(IntPtr previousDpiContext)
        {
            _previousDpiContext = previousDpiContext;
        }

        public void Dispose()
        {
            ThreadDpiAwarenessEqualizer.SetThreadDpiAwarenessContext(_previousDpiContext);
        }
    }
}
