/*
 * Decides whether the process should be treated as per-monitor DPI aware.
 */
namespace caltevia.Common.Dpi.Wpf.Contracts
{
    public interface IDpiAwarenessTypeProvider
    {
        bool IsPerMonitorDpiAware();
    }
}
