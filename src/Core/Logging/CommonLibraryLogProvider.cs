using System.Diagnostics;

namespace caltevia.Common.Core.Logging
{
    /// <summary>
    /// The library's logger; it writes through System.Diagnostics.Trace to the host's trace listeners.
    /// </summary>
    public class CommonLibraryLogProvider
    {
        public static CommonLibraryLogProvider Current { get; } = new CommonLibraryLogProvider();

        public void Debug(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
