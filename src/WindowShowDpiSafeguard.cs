/*
 * Shows windows through the shared initializer. When it is enabled in per-monitor mode, the
 * one-time WPF setup runs first and the window is then shown while the thread is temporarily in
 * per-monitor v2 awareness; otherwise the window is shown directly.
 */
using System.Windows;
using caltevia.Common.Dpi.Contracts;
using caltevia.Common.Dpi.Wpf.Contracts;

namespace caltevia.Common.Dpi.Wpf
{
    public class WindowShowDpiSafeguard : IWindowShowDpiSafeguard
    {
        private readonly ThreadDpiAwarenessEqualizer _dpiAwarenessEqualizer = new ThreadDpiAwarenessEqualizer();

        public void ShowWindowWithCurrentDpiSettings(Window window)
        {
            if (!IsWpfAwarenessActive())
            {
                window.Show();
                return;
            }

            // Runs before the using block, so the reflection setup, which can throw
            // NotSupportedException, happens before the thread awareness changes.
            EnsureDpiInitialization();

            using (_dpiAwarenessEqualizer.TemporaryEqualizeWithPerMonitorV2())
            {
                window.Show();
            }
        }

        public bool? ShowDialogWithCurrentDpiSettings(Window window)
        {
            if (!IsWpfAwarenessActive())
            {
                return window.ShowDialog();
            }

            EnsureDpiInitialization();

            using (_dpiAwarenessEqualizer.TemporaryEqualizeWithPerMonitorV2())
            {
                // ShowDialog blocks until the dialog closes, so the temporary awareness stays in
                // effect for the whole modal loop.
                return window.ShowDialog();
            }
        }

        /// <summary>
        /// Ensures that the dpi initialization is completed. It must be called before you use any other wpf per monitor dpi aware related method!
        /// </summary>
        public void EnsureDpiInitialization()
        {
            if (!IsWpfAwarenessActive())
            {
                return;
            }

            AddinWpfDpiInitializer.Instance.OnBeforeWindowShow();
        }

        private static bool IsWpfAwarenessActive()
        {
            return AddinWpfDpiInitializer.Instance.IsEnabled && AddinWpfDpiInitializer.Instance.IsInPerMonitorDpiMode;
        }
    }
}
