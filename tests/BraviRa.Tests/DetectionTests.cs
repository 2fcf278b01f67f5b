/*
 * Checks what detection produces in InstallationViewModel. The install state is chosen from the
 * bundle tag, the related bundles, whether the bundle is installed and VersionNT64. The check
 * boxes and UI language come from detected packages, features and previous-version variables. Each
 * test runs Bundle.Detect and then calls the view-model step directly.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Setup.Bootstrapper;
using Xunit;
using State = Setup.Bootstrapper.InstallationViewModel.InstallationState;

namespace BraviRa.Tests
{
    public class DetectionTests
    {
        [Theory]
        [InlineData("Install", false, LaunchAction.Install, null, null, "10.0", State.dsInst_ReadyToInstall)]
        [InlineData("Install", false, LaunchAction.Install, "Install", "23.0.0.0", "10.0", State.dsInst_ReadyToUpdate)]
        [InlineData("Install", false, LaunchAction.Install, "Install", "25.0.0.0", "10.0", State.dsInst_DetectNewerVersion)]
        [InlineData("Install", false, LaunchAction.Install, "Hotfix", "24.0.1.0", "10.0", State.dsInst_DetectNewerHotfixVersion)]
        [InlineData("Install", true, LaunchAction.Install, null, null, "10.0", State.dsInst_DetectedPresent)]
        [InlineData("Hotfix", false, LaunchAction.Install, null, null, "10.0", State.dsHotfix_ReadyToInstall)]
        [InlineData("Hotfix", false, LaunchAction.Install, "Install", "24.0.0.0", "10.0", State.dsHotfix_ReadyToInstall)]
        [InlineData("Hotfix", false, LaunchAction.Install, "Install", "25.0.0.0", "10.0", State.dsHotfix_DetectedNewerBaseVersion)]
        [InlineData("Hotfix", false, LaunchAction.Install, "Hotfix", "24.0.5.0", "10.0", State.dsHotfix_DetectedNewerHotfixVersion)]
        [InlineData("Hotfix", true, LaunchAction.Install, null, null, "10.0", State.dsHotfix_DetectedPresent)]
        [InlineData("Hotfix", true, LaunchAction.Uninstall, null, null, "10.0", State.dsHotfix_Uninstall)]
        [InlineData("Install", false, LaunchAction.Install, null, null, "6.0", State.Failed_UnsupportedSystem)]
        [InlineData("Install", true, LaunchAction.Install, null, null, null, State.Failed_UnsupportedSystem)]
        public void RelatedBundlesTagAndSystemGiveTheInstallState(string tag, bool installed, LaunchAction action,
            string relatedTag, string relatedVersion, string versionNt64, State expected)
        {
            var bundle = new Bundle(tag, tag == "Hotfix" ? "24.0.3.0" : "24.0.0.0", action);
            bundle.Engine.Installed = installed;
            // Replaces the constructor's "10.0", including with null.
            bundle.Engine.SetVariable("VersionNT64", versionNt64);
            if (relatedTag != null)
                bundle.Related("{related}", relatedTag, relatedVersion);

            bundle.Detect();
            // Called directly because Bundle.Detect stops at OnDetectComplete.
            bundle.Installation.SetInstallStateFromDetectBundles();

            Assert.Equal(expected, bundle.Installation.InstallState);
        }

        [Fact]
        public void DetectedPackagesAndFeaturesBecomeTheCheckBoxes()
        {
            var bundle = new Bundle()
                .Package("BraviRaseCz_package", PackageState.Present, "QuabevanBasicFeature", "QuabevanArchFeature", "QuabevanMepFeature")
                .Package("QuabevanPlusLangCz_package", PackageState.Present)
                .Package("QuabevanPlusLangSk_package", PackageState.Present)
                .Package("QuabevanPlusLangEn_package", PackageState.Absent)
                .Package("QuabevanPlusRcBaseCz_package", PackageState.Absent, "QuabevanRcFeature");
            // Chain[0] is the Cz main package; marking its MEP feature absent keeps the MEP box
            // unchecked.
            bundle.Engine.Chain[0].Features["QuabevanMepFeature"] = FeatureState.Absent;

            bundle.Detect();
            var installation = bundle.Installation;
            installation.CheckInstalledStateFeatures();

            // Only chained packages appear, so the count is 5 and AdvanceCAD is absent from the
            // list.
            Assert.Equal(5, installation.BundlePackageList.Count);
            Assert.Equal(PackageState.Present, installation.BundlePackageList.FindBundlePackage("BraviRaseCz_package").State);
            Assert.Equal(FeatureState.Absent, installation.BundlePackageList.FindBundlePackage("BraviRaseCz_package").FindMsiFeature("QuabevanMepFeature").State);
            Assert.Null(installation.BundlePackageList.FindBundlePackage("AdvanceCAD_Cz_package"));
            Assert.True(installation.IsCheckedState_CkBasic && installation.IsCheckedState_CkArch);
            // MEP's feature is absent, and RC's package is absent.
            Assert.False(installation.IsCheckedState_CkMep || installation.IsCheckedState_CkRc);
            Assert.True(installation.IsCheckedState_LangCz && installation.IsCheckedState_LangSk);
            // En is detected absent and Pl is not in the chain.
            Assert.False(installation.IsCheckedState_LangEn || installation.IsCheckedState_LangPl);
            // The UI language follows the checked Cz language.
            Assert.Equal("cs-CZ", bundle.Model.CkLanguageUi);
        }

        [Fact]
        public void HotfixTakesTheLanguagesWithoutARecordedPreviousVersion()
        {
            var bundle = new Bundle("Hotfix", "24.0.3.0");
            foreach (string lang in new[] { "Cz", "En", "Sk" })
            {
                // Cz, En and Sk have previous versions recorded for both kinds of language pack.
                // Pl has none and is the one expected checked.
                bundle.Engine.SetVariable("CkLangPack" + lang + "VersionPreviousVer", "24.0.0.0");
                bundle.Engine.SetVariable("RcLangPack" + lang + "VersionPreviousVer", "24.0.0.0");
            }

            bundle.Detect();
            bundle.Installation.CheckInstalledStateFeatures();

            Assert.True(bundle.Installation.IsCheckedState_LangPl);
            Assert.False(bundle.Installation.IsCheckedState_LangCz || bundle.Installation.IsCheckedState_LangEn || bundle.Installation.IsCheckedState_LangSk);
            Assert.Equal("pl-PL", bundle.Model.CkLanguageUi);
        }
    }
}
