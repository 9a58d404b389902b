/*
 * Names four stages of add-in DPI setup, from None through Initialized.
 */
namespace caltevia.Common.Dpi.Wpf
{
    public enum AddinDpiState
    {
        None,
        Prepared,
        InitializationStarted,
        Initialized
    }
}
