/*
 * Sets up WPF per-monitor DPI support for an add-in through one shared instance.
 * EnableDpiAwareness must run before any WPF use on the thread: it records whether the process is
 * per-monitor aware and, if so, creates the thread's Dispatcher under temporary per-monitor v2
 * thread awareness. OnBeforeWindowShow then does a one-time setup before windows are shown: it
 * makes sure the domain's target framework name is at least 4.6.2 and sets an internal WPF switch
 * by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows.Threading;
using caltevia.Common.Core.Logging;
using caltevia.Common.Dpi.Contracts;
using caltevia.Common.Dpi.Wpf.Contracts;

namespace caltevia.Common.Dpi.Wpf
{
    public class AddinWpfDpiInitializer : IAddinWpfDpiInitializer
    {
        /// <summary>
        /// Set only after the reflection step succeeds, so a failed attempt is retried on the next
        /// call.
        /// </summary>
        private bool _isPerMonitorAwarenessInitialized;
        private readonly IThreadDpiAwarenessEqualizer _dpiAwarenessEqualizer;

        static AddinWpfDpiInitializer()
        {
            Instance = new AddinWpfDpiInitializer();
        }

        private AddinWpfDpiInitializer()
        {
            _dpiAwarenessEqualizer = new ThreadDpiAwarenessEqualizer();
        }

        public static AddinWpfDpiInitializer Instance { get; }

        public bool IsInPerMonitorDpiMode { get; private set; }

        public bool IsEnabled { get; private set; }

        public void EnableDpiAwareness(IDpiAwarenessTypeProvider dpiAwarenessTypeProvider = null)
        {
            // A repeated call returns below without using the provider, so the first call's
            // provider alone decides the mode.
            dpiAwarenessTypeProvider = dpiAwarenessTypeProvider ?? new DefaultDpiAwarenessProvider();

            if (IsEnabled)
            {
                return;
            }

            // Dispatcher.FromThread only looks up an existing dispatcher, so this detects earlier
            // WPF use on this thread without creating one.
            if (Dispatcher.FromThread(Thread.CurrentThread) != null)
            {
                throw new InvalidOperationException("There is already an dispatcher for this thread! This method must be called before ALL WPF calls.");
            }

            IsInPerMonitorDpiMode = dpiAwarenessTypeProvider.IsPerMonitorDpiAware();
            if (IsInPerMonitorDpiMode)
            {
                using (_dpiAwarenessEqualizer.TemporaryEqualizeWithPerMonitorV2())
                {
                    // Reading CurrentDispatcher creates this thread's Dispatcher while the
                    // per-monitor v2 awareness from the using block is in effect.
                    _ = Dispatcher.CurrentDispatcher;
                }
            }

            // Also reached in the non-per-monitor case, where no Dispatcher is created and
            // IsInPerMonitorDpiMode stays false.
            IsEnabled = true;
        }

        internal void OnBeforeWindowShow()
        {
            if (_isPerMonitorAwarenessInitialized || !IsEnabled || !IsInPerMonitorDpiMode)
            {
                return;
            }

            CommonLibraryLogProvider.Current.Debug("Do first time initialization for wpf per monitor dpi awareness...");

            EnsureTargetFrameworkName();

            var internalType = typeof(System.Windows.PresentationSource).Assembly.GetType("MS.Internal.CoreAppContextSwitches");
            // Throws NotSupportedException if this WPF build lacks the field, which leaves the
            // one-time flag unset.
            SetStaticFieldOrThrow("_doNotScaleForDpiChanges", internalType, -1);
            _isPerMonitorAwarenessInitialized = true;

            CommonLibraryLogProvider.Current.Debug("Wpf per monitor first time initialization completed successfully.");
        }

        private void SetStaticFieldOrThrow(string fieldName, IReflect type, object value)
        {
            var field = type.GetField(fieldName, BindingFlags.Static | BindingFlags.NonPublic);
            if (field == null)
            {
                throw new NotSupportedException("Per monitor dpi awareness is not supported!");
            }

            field.SetValue(null, value);
        }

        private void EnsureTargetFrameworkName()
        {
            // Example: a name ending in =v4.7.2 passes, =v4.5 throws, and a null name falls
            // through and is written below.
            var currentName = AppDomain.CurrentDomain.SetupInformation.TargetFrameworkName;

            if (TryGetDotNetVersionFromFrameworkName(currentName, out var currentVersion))
            {
                if (currentVersion < new Version(4, 6, 2))
                {
                    throw new NotSupportedException();
                }

                return;
            }

            var minimumVersion = new Version(4, 6, 2);
            var currentAssemblyVersion = GetCurrentAssemblyVersionOrDefault();
            // If this assembly targets 4.7.2, the name becomes .NETFramework,Version=v4.7.2; with
            // no readable attribute the version is null and 4.6.2 is used.
            var setNewVersion = minimumVersion < currentAssemblyVersion ? currentAssemblyVersion : minimumVersion;

            // SetupInformation returns a copy, so the name is written to the domain's own setup.
            var domainSetup = (AppDomainSetup)typeof(AppDomain).GetProperty("FusionStore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AppDomain.CurrentDomain);
            domainSetup.TargetFrameworkName = $".NETFramework,Version=v{setNewVersion}";
        }

        private Version GetCurrentAssemblyVersionOrDefault()
        {
            if (!(typeof(AddinWpfDpiInitializer).Assembly.GetCustomAttributes(typeof(TargetFrameworkAttribute)).FirstOrDefault() is TargetFrameworkAttribute attribute))
            {
                return null;
            }

            if (!TryGetDotNetVersionFromFrameworkName(attribute.FrameworkName, out var version))
            {
                return null;
            }

            return version;
        }

        private bool TryGetDotNetVersionFromFrameworkName(string name, out Version version)
        {
            version = new Version(0, 0);
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            // Everything after the first =v is parsed, so .NETFramework,Version=v4.8 yields 4.8,
            // while text trailing the version makes TryParse fail.
            var index = name.IndexOf("=v", StringComparison.Ordinal);
            if (index == -1)
            {
                return false;
            }

            index += 2;
            return Version.TryParse(name.Substring(index), out version);
        }
    }
}
