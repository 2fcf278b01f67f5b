/*
 * Checks Model's derived values and RelatedBundleManager2.GetBundleType. Several tests change
 * engine variables after the Bundle is built and read the Model again, so these values are
 * expected to follow the current variables.
 */
using System.IO;
using Setup.Bootstrapper;
using Xunit;

namespace BraviRa.Tests
{
    public class ModelTests
    {
        [Fact]
        public void BundleTagFlagsMatchPartOfTheTag()
        {
            var bundle = new Bundle("HotfixServicePack");
            // One tag can raise two flags at once, since each flag matches part of the tag.
            Assert.True(bundle.Model.BundleIsHotfix && bundle.Model.BundleIsServicePack);
            Assert.False(bundle.Model.BundleIsInstallAddonSk || bundle.Model.BundleIsInstallSZDC);

            bundle.Engine.SetVariable("WixBundleTag", "SzdcInstall");
            Assert.True(bundle.Model.BundleIsInstallSZDC);
            Assert.False(bundle.Model.BundleIsHotfix);

            // A null tag clears every flag without throwing.
            bundle.Engine.SetVariable("WixBundleTag", null);
            Assert.False(bundle.Model.BundleIsHotfix || bundle.Model.BundleIsServicePack || bundle.Model.BundleIsInstallAddonSk || bundle.Model.BundleIsInstallSZDC);
        }

        [Fact]
        public void ProductDirectoryBaseIsTwoLevelsAboveTheCkOrRcFolder()
        {
            var bundle = new Bundle();
            // Empty when neither install-folder variable is set.
            Assert.Equal("", bundle.Model.CkProductInstallDirectoryBase);

            bundle.Engine.SetVariable("CkProductRcInstallFolder", "/apps/vendor/rc/bin");
            // "/apps/vendor/rc/bin" drops two levels to "/apps/vendor".
            Assert.Equal("/apps/vendor", bundle.Model.CkProductInstallDirectoryBase);

            bundle.Engine.SetVariable("CkProductCkInstallFolder", "/opt/other/ck/");
            // Once the Ck folder is set it wins over the RC folder, and its trailing slash still
            // gives "/opt/other".
            Assert.Equal("/opt/other", bundle.Model.CkProductInstallDirectoryBase);
        }

        [Fact]
        public void LayoutToTheSourceFolderIgnoresCaseAndTheClosingBackslash()
        {
            var bundle = new Bundle();
            bundle.Engine.SetVariable("WixBundleOriginalSourceFolder", @"C:\Setup\");
            bundle.Model.LayoutDirectory = @"c:\setup";
            Assert.True(bundle.Model.IsLayoutToSameFolder);

            bundle.Model.LayoutDirectory = @"c:\setup\layout";
            Assert.False(bundle.Model.IsLayoutToSameFolder);
        }

        [Fact]
        public void AdvanceCadCountsAsInstalledOnlyWithItsVersionAndExecutable()
        {
            // A random folder under the temp path keeps runs from sharing the executable file.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var bundle = new Bundle();
            bundle.Engine.SetVariable("CkAdvanceCadInstallDir", folder);
            bundle.Engine.SetVariable("CkAdvanceCadVersionInstalled", "23.1.0.0");
            // A version with no icad.exe in the folder is not enough.
            Assert.False(bundle.Model.CkAdvanceCadInstalled);

            File.WriteAllText(Path.Combine(folder, "icad.exe"), "");
            Assert.True(bundle.Model.CkAdvanceCadInstalled);

            // An empty version counts as not installed even with the executable present.
            bundle.Engine.SetVariable("CkAdvanceCadVersionInstalled", "");
            Assert.False(bundle.Model.CkAdvanceCadInstalled);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SetupModeIsServicePackUnlessTheBundleSaysFalse()
        {
            var bundle = new Bundle();
            // An unset variable counts as true; only the "FALSE" value turns it off here.
            Assert.True(bundle.Model.IsSetupModeServicePack);
            bundle.Engine.SetVariable("CkSetupModeServicePack", "FALSE");
            Assert.False(bundle.Model.IsSetupModeServicePack);
            bundle.Engine.SetVariable("CkSetupModeServicePack", "true");
            Assert.True(bundle.Model.IsSetupModeServicePack);
        }

        [Fact]
        public void BundleTypeIsReadFromTheExactTag()
        {
            Assert.Equal(RelatedBundleManager2.BundleType.Hotfix, RelatedBundleManager2.GetBundleType("Hotfix"));
            Assert.Equal(RelatedBundleManager2.BundleType.SzdcInstall, RelatedBundleManager2.GetBundleType("SzdcInstall"));
            // Matching is exact, so lower-case "hotfix" and null both give Unknown.
            Assert.Equal(RelatedBundleManager2.BundleType.Unknown, RelatedBundleManager2.GetBundleType("hotfix"));
            Assert.Equal(RelatedBundleManager2.BundleType.Unknown, RelatedBundleManager2.GetBundleType(null));
        }
    }
}
