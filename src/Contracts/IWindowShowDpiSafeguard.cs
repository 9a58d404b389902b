/*
 * Shows a WPF window modelessly or modally under the current DPI setup.
 */
using System.Windows;

namespace caltevia.Common.Dpi.Wpf.Contracts
{
    public interface IWindowShowDpiSafeguard
    {
        void ShowWindowWithCurrentDpiSettings(Window window);
        bool? ShowDialogWithCurrentDpiSettings(Window window);
    }
}
