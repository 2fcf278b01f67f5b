/*
 * Builds a bundle with a tag, a version and a Repair action, then checks that the created BA is
 * BraviRa and reads the action, version and tag.
 */
using BurnHost;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace BraviRa.Tests
{
    public class StartTests
    {
        [Fact]
        public void BurnHostCreatesTheBaWhichReadsTheBundleThroughTheEngine()
        {
            var bundle = new Bundle(tag: "Hotfix", version: "24.0.3.0", action: LaunchAction.Repair);

            Assert.IsType<Setup.Bootstrapper.BraviRa>(bundle.Ba);
            Assert.Equal(LaunchAction.Repair, bundle.Ba.Command.Action);
            Assert.Equal("24.0.3.0", bundle.Model.BundleVersion);
            Assert.Equal("Hotfix", bundle.Model.BundleTag);
            // The assertion expects the Hotfix tag to make BundleIsHotfix true.
            Assert.True(bundle.Model.BundleIsHotfix);
        }
    }
}
