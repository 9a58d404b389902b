/*
 * Checks the add-in initializer and the equalizer scope. Each initializer test builds its scenario
 * in a new AppDomain so the process-wide instance starts unenabled there, while calls through the
 * proxy still run on the test's thread. Thread awareness is read by setting it:
 * SetThreadDpiAwarenessContext returns the context that was in force, so setting a known value
 * both checks the previous one and reapplies it.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace caltevia.Common.Dpi.Wpf.Tests
{
    /// <summary>
    /// Enabling DPI awareness as an add-in does it, each scenario in a new AppDomain.
    /// </summary>
    public class AddinWpfDpiInitializerTests
    {
        private static readonly IntPtr SystemAware = new IntPtr(-2);
        private static readonly IntPtr PerMonitorAwareV2 = new IntPtr(-4);

        [Fact]
        public void PerMonitorProviderEnablesPerMonitorModeAndRestoresTheThreadAwareness()
        {
            var scenario = InitializerScenario.InNewAppDomain();
            // Starts the thread system aware so the final check can show the initializer put that
            // context back after switching.
            SetThreadDpiAwarenessContext(SystemAware);

            scenario.EnableDpiAwareness(true);

            Assert.True(scenario.IsEnabled);
            Assert.True(scenario.IsInPerMonitorDpiMode);
            Assert.True(scenario.HasDispatcher);
            Assert.Equal(SystemAware, SetThreadDpiAwarenessContext(SystemAware));
        }

        [Fact]
        public void NotPerMonitorProviderEnablesWithoutCreatingADispatcher()
        {
            var scenario = InitializerScenario.InNewAppDomain();

            scenario.EnableDpiAwareness(false);

            Assert.True(scenario.IsEnabled);
            Assert.False(scenario.IsInPerMonitorDpiMode);
            Assert.False(scenario.HasDispatcher);
        }

        [Fact]
        public void WithoutProviderFollowsTheMissingMainWindowAsNotPerMonitor()
        {
            var scenario = InitializerScenario.InNewAppDomain();

            scenario.EnableDpiAwarenessWithoutProvider();

            Assert.True(scenario.IsEnabled);
            Assert.False(scenario.IsInPerMonitorDpiMode);
        }

        [Fact]
        public void ExistingDispatcherIsRefusedAndLeavesItDisabled()
        {
            var scenario = InitializerScenario.InNewAppDomain();
            // A dispatcher made on this thread before enabling is what the initializer rejects.
            scenario.CreateDispatcher();

            Assert.Throws<InvalidOperationException>(() => scenario.EnableDpiAwareness(true));
            Assert.False(scenario.IsEnabled);
        }

        [Fact]
        public void SecondCallDoesNotAskItsProvider()
        {
            var scenario = InitializerScenario.InNewAppDomain();
            scenario.EnableDpiAwarenessWithoutProvider();

            // The earlier call without a provider already decided the mode, so this provider, set
            // to answer per-monitor, is never asked and the mode stays off.
            scenario.EnableDpiAwareness(true);

            Assert.Equal(0, scenario.ProviderCalls);
            Assert.False(scenario.IsInPerMonitorDpiMode);
        }

        [Fact]
        public void EqualizerScopeHoldsPerMonitorV2UntilDisposed()
        {
            SetThreadDpiAwarenessContext(SystemAware);

            using (new ThreadDpiAwarenessEqualizer().TemporaryEqualizeWithPerMonitorV2())
            {
                // Inside the scope the previous context must be the per-monitor v2 one the scope
                // applied.
                Assert.Equal(PerMonitorAwareV2, SetThreadDpiAwarenessContext(PerMonitorAwareV2));
            }

            Assert.Equal(SystemAware, SetThreadDpiAwarenessContext(SystemAware));
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetThreadDpiAwarenessContext(IntPtr dpiContext);
    }
}
