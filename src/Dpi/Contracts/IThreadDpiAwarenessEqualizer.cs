using System;

namespace caltevia.Common.Dpi.Contracts
{
    /// <summary>
    /// Temporarily sets the calling thread's DPI awareness.
    /// </summary>
    public interface IThreadDpiAwarenessEqualizer
    {
        IDisposable TemporaryEqualizeWithPerMonitorV2();
    }
}
