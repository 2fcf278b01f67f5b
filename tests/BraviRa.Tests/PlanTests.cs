/*
 * Checks the request states that Plan leaves on the engine's packages, MSI features and related
 * bundles. Most tests build the shared chain with Chain, apply a language and module choice with
 * Choose, then run Plan with a launch action. They read RequestState through Bundle.Requested or
 * the engine's lists. Changing a package id or state in Chain affects every test that uses it.
 */
using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Setup.Bootstrapper;
using Xunit;

namespace BraviRa.Tests
{
    public class PlanTests
    {
        /// <summary>
        /// Cz main is absent with four features and En main is present. VCredist_x64 is present.
        /// The other add-on packages are absent apart from AdvanceCAD, and detect has already run.
        /// </summary>
        private static Bundle Chain(string tag = "Install", LaunchAction action = LaunchAction.Install)
        {
            return new Bundle(tag, action: action)
                .Package("AdvanceCAD_Cz_package", PackageState.Present)
                .Package("BraviRaseCz_package", PackageState.Absent, "QuabevanBasicFeature", "QuabevanMepFeature", "UserData", "ReinstallFeature")
                .Package("BraviRaseEn_package", PackageState.Present, "QuabevanBasicFeature")
                .Package("QuabevanPlusLangEn_package", PackageState.Present)
                .Package("GrVfkImportCz_package", PackageState.Absent)
                .Package("QuabevanPlusPrepare_package", PackageState.Absent)
                .Package("AbSoftlockCz_package", PackageState.Absent)
                .Package("AbSoftlockPl_package", PackageState.Absent)
                .Package("LicenseServerCz_package", PackageState.Absent)
                .Package("VCredist_x64", PackageState.Present)
                .Detect();
        }

        /// <summary>
        /// En is checked only when neither Cz nor Pl is, and exactly one of Basic and RC is
        /// checked. The choice is saved into BundlePackageList before any Plan.
        /// </summary>
        private static Bundle Choose(Bundle bundle, bool cz, bool pl, bool basic)
        {
            var installation = bundle.Installation;
            installation.IsCheckedState_LangCz = cz;
            installation.IsCheckedState_LangPl = pl;
            installation.IsCheckedState_LangEn = !cz && !pl;
            installation.IsCheckedState_CkBasic = basic;
            installation.IsCheckedState_CkRc = !basic;
            installation.SaveCheckFeaturesToRequestState();
            return bundle;
        }

        [Fact]
        public void InstallRequestsTheChosenPackagesAndFeatures()
        {
            var bundle = Choose(Chain(), cz: true, pl: false, basic: true).Plan(LaunchAction.Install);

            Assert.Equal(RequestState.Present, bundle.Requested("AdvanceCAD_Cz_package"));
            Assert.Equal(RequestState.Present, bundle.Requested("BraviRaseCz_package"));
            // The En packages are present but not chosen, so they are requested absent.
            Assert.Equal(RequestState.Absent, bundle.Requested("BraviRaseEn_package"));
            Assert.Equal(RequestState.Absent, bundle.Requested("QuabevanPlusLangEn_package"));
            // Cz with Basic requests the VFK import, and VCredist_x64 below is requested present
            // on install.
            Assert.Equal(RequestState.Present, bundle.Requested("GrVfkImportCz_package"));
            // A plain install leaves the prepare and license-server packages unrequested.
            Assert.Equal(RequestState.None, bundle.Requested("QuabevanPlusPrepare_package"));
            Assert.Equal(RequestState.Present, bundle.Requested("AbSoftlockCz_package"));
            Assert.Equal(RequestState.None, bundle.Requested("LicenseServerCz_package"));
            Assert.Equal(RequestState.Present, bundle.Requested("VCredist_x64"));

            var features = bundle.Engine.Chain.Find(p => p.Id == "BraviRaseCz_package").RequestedFeatures;
            Assert.Equal(FeatureState.Local, features["QuabevanBasicFeature"]);
            Assert.Equal(FeatureState.Absent, features["QuabevanMepFeature"]);
            // UserData is left Unknown while ReinstallFeature is requested local.
            Assert.Equal(FeatureState.Unknown, features["UserData"]);
            Assert.Equal(FeatureState.Local, features["ReinstallFeature"]);
            Assert.Equal(ActionState.Install, bundle.Engine.Chain.Find(p => p.Id == "BraviRaseCz_package").Execute);
        }

        /// <summary>
        /// Row examples: Cz, Pl and Basic request the Pl softlock and the VFK import. Cz with RC
        /// only drops the VFK import. En removes the Cz softlock. A Hotfix bundle leaves the
        /// softlock unrequested but still requests the VFK import.
        /// </summary>
        [Theory]
        [InlineData("Install", true, true, true, "AbSoftlockPl_package", RequestState.Present, "GrVfkImportCz_package", RequestState.Present)]
        [InlineData("Install", true, false, false, "AbSoftlockCz_package", RequestState.Present, "GrVfkImportCz_package", RequestState.None)]
        [InlineData("Install", false, false, true, "AbSoftlockCz_package", RequestState.Absent, "GrVfkImportCz_package", RequestState.None)]
        [InlineData("Hotfix", true, false, true, "AbSoftlockCz_package", RequestState.None, "GrVfkImportCz_package", RequestState.Present)]
        public void SoftlockFollowsTheLanguageAndVfkImportNeedsCzechDrawingModules(string tag, bool cz, bool pl, bool basic,
            string softlock, RequestState softlockState, string vfk, RequestState vfkState)
        {
            var bundle = Choose(Chain(tag), cz, pl, basic).Plan(LaunchAction.Modify);

            Assert.Equal(softlockState, bundle.Requested(softlock));
            Assert.Equal(vfkState, bundle.Requested(vfk));
        }

        [Fact]
        public void RepairRepairsTheRequestedPackagesAndLeavesTheRuntimesAlone()
        {
            // With En and Basic chosen, the En main package is repaired while AdvanceCAD for Cz is
            // removed.
            var bundle = Choose(Chain(action: LaunchAction.Repair), cz: false, pl: false, basic: true).Plan(LaunchAction.Repair);

            Assert.Equal(RequestState.Repair, bundle.Requested("BraviRaseEn_package"));
            Assert.Equal(RequestState.Absent, bundle.Requested("AdvanceCAD_Cz_package"));
            Assert.Equal(RequestState.None, bundle.Requested("VCredist_x64"));
            Assert.Equal(RequestState.None, bundle.Requested("GrVfkImportCz_package"));
        }

        [Fact]
        public void LicenseServerLayoutCopiesOnlyTheLicenseServer()
        {
            // The default layout caches every package, the Cz main package included.
            var bundle = Chain(action: LaunchAction.Layout).Plan(LaunchAction.Layout);
            Assert.Equal(RequestState.Cache, bundle.Requested("LicenseServerCz_package"));
            Assert.Equal(RequestState.Cache, bundle.Requested("BraviRaseCz_package"));

            // The LayoutType setter also rebuilds the texts, which needs WPF.
            typeof(MainViewModel).GetField("layoutType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bundle.Main, LayoutType.LayoutLicenseServer);
            // With LayoutLicenseServer, only the license server is cached and the others,
            // VCredist_x64 included, stay None.
            bundle.Plan(LaunchAction.Layout);
            Assert.Equal(RequestState.Cache, bundle.Requested("LicenseServerCz_package"));
            Assert.Equal(RequestState.None, bundle.Requested("BraviRaseCz_package"));
            Assert.Equal(RequestState.None, bundle.Requested("VCredist_x64"));
        }

        [Fact]
        public void ModifyCachesNewPackagesThenRemovesDroppedOnes()
        {
            var bundle = Choose(Chain(action: LaunchAction.Modify), cz: true, pl: false, basic: true);
            // Both steps happen before either Plan, so both phases below see the AdvanceCAD
            // reinstall setting.
            bundle.Model.IsOtherVerIcadInstalled = true;
            bundle.Installation.SetReinstallPackageAdvanceCAD();

            // In the first phase, Cache, the newly chosen Cz main package is cached, and the
            // dropped En package is not yet touched.
            bundle.Model.ActualPlannedAction = Model.ActualLaunchAction.Cache;
            bundle.Plan(LaunchAction.Modify);
            Assert.Equal(RequestState.Cache, bundle.Requested("BraviRaseCz_package"));
            Assert.Equal(RequestState.None, bundle.Requested("BraviRaseEn_package"));
            Assert.Equal(RequestState.None, bundle.Requested("QuabevanPlusPrepare_package"));
            // A following Install plan requests the prepare package present.
            bundle.Plan(LaunchAction.Install);
            Assert.Equal(RequestState.Present, bundle.Requested("QuabevanPlusPrepare_package"));

            // In the second phase, Uninstall, the dropped En package and AdvanceCAD are removed.
            // The Cz main package and runtime are left alone.
            bundle.Model.ActualPlannedAction = Model.ActualLaunchAction.Uninstall;
            bundle.Plan(LaunchAction.Modify);
            Assert.Equal(RequestState.Absent, bundle.Requested("BraviRaseEn_package"));
            Assert.Equal(RequestState.Absent, bundle.Requested("AdvanceCAD_Cz_package"));
            Assert.Equal(RequestState.None, bundle.Requested("BraviRaseCz_package"));
            Assert.Equal(RequestState.None, bundle.Requested("VCredist_x64"));
        }

        /// <summary>
        /// In every row the uninstalling bundle removes the related bundles of the other kinds and
        /// leaves the one whose tag matches its own.
        /// </summary>
        [Theory]
        [InlineData("Install", RequestState.Absent, RequestState.Absent)]
        [InlineData("Hotfix", RequestState.None, RequestState.Absent)]
        [InlineData("AddonSkInstall", RequestState.Absent, RequestState.None)]
        public void UninstallRemovesTheHotfixAndAddonBundles(string tag, RequestState hotfix, RequestState addon)
        {
            var bundle = new Bundle(tag, action: LaunchAction.Uninstall)
                .Related("{hotfix}", "Hotfix", "24.0.2.0", RelationType.Patch)
                .Related("{addon}", "AddonSkInstall", "24.0.0.0", RelationType.Addon)
                .Detect()
                .Plan(LaunchAction.Uninstall);

            // Indices follow the order of the Related calls above.
            Assert.Equal(hotfix, bundle.Engine.RelatedBundles[0].Requested);
            Assert.Equal(addon, bundle.Engine.RelatedBundles[1].Requested);
        }
    }
}
