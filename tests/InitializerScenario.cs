/*
 * Runs the initializer inside its own AppDomain: deriving from MarshalByRefObject makes the test
 * hold a proxy, so each call executes in that domain against its own
 * AddinWpfDpiInitializer.Instance. The object also serves as the provider handed to the
 * initializer, returning the answer EnableDpiAwareness stored and counting each query.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using caltevia.Common.Dpi.Wpf.Contracts;

namespace caltevia.Common.Dpi.Wpf.Tests
{
    /// <summary>
    /// Drives the process-wide initializer inside its own AppDomain, as a fresh add-in process, and
    /// answers as the add-in's DPI awareness provider.
    /// </summary>
    public class InitializerScenario : MarshalByRefObject, IDpiAwarenessTypeProvider
    {
        private bool _answersPerMonitor;

        public int ProviderCalls { get; private set; }

        public bool IsEnabled => AddinWpfDpiInitializer.Instance.IsEnabled;

        public bool IsInPerMonitorDpiMode => AddinWpfDpiInitializer.Instance.IsInPerMonitorDpiMode;

        public bool HasDispatcher => Dispatcher.FromThread(Thread.CurrentThread) != null;

        public static InitializerScenario InNewAppDomain()
        {
            // Copying the current setup lets the new domain resolve the same assemblies; the
            // random name only keeps domains apart.
            var domain = AppDomain.CreateDomain(Guid.NewGuid().ToString(), null, AppDomain.CurrentDomain.SetupInformation);
            return (InitializerScenario)domain.CreateInstanceAndUnwrap(typeof(InitializerScenario).Assembly.FullName, typeof(InitializerScenario).FullName);
        }

        public void EnableDpiAwareness(bool answersPerMonitor)
        {
            // Stored before enabling, since the initializer may query the provider during the
            // call.
            _answersPerMonitor = answersPerMonitor;
            AddinWpfDpiInitializer.Instance.EnableDpiAwareness(this);
        }

        public void EnableDpiAwarenessWithoutProvider()
        {
            AddinWpfDpiInitializer.Instance.EnableDpiAwareness();
        }

        public void CreateDispatcher()
        {
            _ = Dispatcher.CurrentDispatcher;
        }

        public bool IsPerMonitorDpiAware()
        {
            ProviderCalls++;
            return _answersPerMonitor;
        }
    }
}
