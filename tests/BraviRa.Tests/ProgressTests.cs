/*
 * Drives the engine callbacks on the host directly and checks the progress bar and the callback
 * results, with apply phases sharing the bar evenly and a cancel answering Cancel.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace BraviRa.Tests
{
    public class ProgressTests
    {
        [Fact]
        public void CacheAndExecuteShareTheBarByPhase()
        {
            var bundle = new Bundle();
            IBootstrapperApplication host = bundle.Host;
            var progress = bundle.Main.ProgressViewModel;

            host.OnPlanBegin(1);
            host.OnApplyPhaseCount(2);
            Assert.Equal(Result.Ok, host.OnCacheAcquireProgress("A", null, 1, 1, 99));
            // Cache at 99 with two phases is half of 99, 49.5, shown as 49.
            Assert.Equal(49, progress.Progress);
            Assert.Equal(Result.Ok, host.OnExecuteProgress("A", 50, 40));
            // Execute at 40 adds half of 40, so 49 + 20 = 69.
            Assert.Equal(69, progress.Progress);
            host.OnCacheComplete(0);
            // Completing cache counts it as 100: 50 + 20 = 70.
            Assert.Equal(70, progress.Progress);

            host.OnPlanBegin(1);
            // A new plan resets the bar before any phase count arrives.
            Assert.Equal(0, progress.Progress);
            host.OnApplyPhaseCount(1);
            host.OnExecuteProgress("A", 100, 100);
            Assert.Equal(100, progress.Progress);
        }

        [Fact]
        public void ACancelAnsweredYesStopsTheEngineAtTheNextCallback()
        {
            var bundle = new Bundle();
            IBootstrapperApplication host = bundle.Host;
            host.OnApplyPhaseCount(1);

            // Set before any callback, so every callback kind below must answer Cancel.
            bundle.Main.Canceled = true;

            Assert.Equal(Result.Cancel, host.OnCacheAcquireProgress("A", null, 1, 1, 10));
            Assert.Equal(Result.Cancel, host.OnExecuteProgress("A", 10, 10));
            Assert.Equal(Result.Cancel, host.OnProgress(10, 10));
            Assert.Equal(Result.Cancel, host.OnExecuteMsiMessage("A", InstallMessage.Info, 0, "", 0, new string[0], 0));
        }
    }
}
