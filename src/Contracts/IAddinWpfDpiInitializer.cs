/*
 * Exposes the DPI initializer's enable call and the mode flags it sets.
 */
namespace caltevia.Common.Dpi.Wpf.Contracts
{
    public interface IAddinWpfDpiInitializer
    {
        bool IsInPerMonitorDpiMode { get; }
        bool IsEnabled { get; }

        void EnableDpiAwareness(IDpiAwarenessTypeProvider dpiAwarenessTypeProvider = null);
    }
}
