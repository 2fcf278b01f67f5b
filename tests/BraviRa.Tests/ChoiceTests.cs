/*
 * Checks how language and module check boxes constrain each other, and how they become package
 * requests and bundle variables. Each test starts a fresh Bundle and sets the check-box properties
 * directly. It then reads the dependent enabled and checked states, calls
 * SaveCheckFeaturesToRequestState and inspects BundlePackageList, or calls the Set and Check
 * methods and reads engine variables.
 */
using System.IO;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Setup.Bootstrapper;
using Xunit;

namespace BraviRa.Tests
{
    public class ChoiceTests
    {
        [Fact]
        public void LanguageChoiceGovernsModulesSkAndTheLibrary()
        {
            // No packages are added, so only view-model and Model rules are exercised here.
            var bundle = new Bundle();
            var main = bundle.Main;

            main.IsCheckedState_LangCz = true;
            main.IsCheckedState_CkArch = main.IsCheckedState_CkMep = main.IsCheckedState_CkRc = true;
            main.IsCheckedState_LangSk = true;
            Assert.True(main.IsEnabled_LangSk);
            Assert.True(main.IsEnabled_BtnLibrary);
            // Built from CkProgramDataFolder resolved to "/data/Quabevan", then "Cs" for the Cz
            // choice, then "Library".
            Assert.Equal(Path.Combine("/data/Quabevan", "Cs", "Library"), bundle.Model.LibraryDirectory);

            // A false value does not leave the radio group without a language.
            main.IsCheckedState_LangCz = false;
            Assert.True(main.IsCheckedState_LangCz);

            // Switching to En unchecks Cz and both unchecks and disables MEP and Sk. Arch and RC
            // stay as they were.
            main.IsCheckedState_LangEn = true;
            Assert.False(main.IsCheckedState_LangCz);
            Assert.False(main.IsCheckedState_CkMep || main.IsEnabled_CkMep);
            Assert.True(main.IsCheckedState_CkRc && main.IsEnabled_CkRc && main.IsCheckedState_CkArch);
            Assert.False(main.IsCheckedState_LangSk || main.IsEnabled_LangSk);
            Assert.Equal(Path.Combine("/data/Quabevan", "En", "Library"), bundle.Model.LibraryDirectory);
            // The library type reads "LibDefault" once En is the language.
            Assert.Equal("LibDefault", bundle.Model.LibraryType);

            // Without Arch the library button is disabled, even though RC still gives a valid
            // feature set.
            main.IsCheckedState_CkArch = false;
            Assert.False(main.IsEnabled_BtnLibrary);
            Assert.True(main.IsValidCheckedFeature && main.IsValidCheckedLanguage);
            // Basic was never checked in this test, so RC was the last module and clearing it
            // leaves no valid feature.
            main.IsCheckedState_CkRc = false;
            Assert.False(main.IsValidCheckedFeature);
        }

        /// <summary>
        /// Each row maps the checked languages to the language packages requested. Sk alone also
        /// brings in Cz, and all four give "Cz,Sk". When En or Pl is checked with Sk, only that
        /// language is kept.
        /// </summary>
        [Theory]
        [InlineData("Sk", "Cz,Sk")]
        [InlineData("Cz,En,Pl,Sk", "Cz,Sk")]
        [InlineData("En,Sk,Pl", "En")]
        [InlineData("Pl,Sk", "Pl")]
        public void SavedLanguagesAreNarrowedToOneProductLanguage(string checkedLanguages, string requested)
        {
            string[] languages = { "Cz", "En", "Pl", "Sk" };
            var bundle = new Bundle();
            foreach (string lang in languages)
                bundle.Package("QuabevanPlusLang" + lang + "_package", PackageState.Absent);
            bundle.Detect();
            var installation = bundle.Installation;
            installation.IsCheckedState_CkBasic = true;
            // A substring check is enough because no language code is part of another.
            installation.IsCheckedState_LangCz = checkedLanguages.Contains("Cz");
            installation.IsCheckedState_LangEn = checkedLanguages.Contains("En");
            installation.IsCheckedState_LangPl = checkedLanguages.Contains("Pl");
            installation.IsCheckedState_LangSk = checkedLanguages.Contains("Sk");

            installation.SaveCheckFeaturesToRequestState();

            // The result follows the order of the languages array, so the expected strings are
            // alphabetical whatever order the row uses.
            var present = languages.Where(lang => installation.BundlePackageList.FindBundlePackage("QuabevanPlusLang" + lang + "_package").RequestedPresent);
            Assert.Equal(requested, string.Join(",", present));
        }

        [Fact]
        public void ModulesChooseThePackagesAndDroppingSkReinstallsCz()
        {
            // Cz main, AdvanceCAD and Cz language packages are present, along with an Sk language
            // package. The Db and RcBase packages are absent.
            var bundle = new Bundle()
                .Package("AdvanceCAD_Cz_package", PackageState.Present)
                .Package("BraviRaseCz_package", PackageState.Present, "QuabevanBasicFeature", "QuabevanMepFeature")
                .Package("QuabevanPlusLangCz_package", PackageState.Present)
                .Package("QuabevanPlusLangSk_package", PackageState.Present)
                .Package("QuabevanPlusDbCz_package", PackageState.Absent)
                .Package("QuabevanPlusRcBaseCz_package", PackageState.Absent)
                .Detect();
            var installation = bundle.Installation;
            installation.IsCheckedState_LangCz = installation.IsCheckedState_CkBasic = true;

            installation.SaveCheckFeaturesToRequestState();

            var list = installation.BundlePackageList;
            // Each package needed for Cz with Basic is requested present and marked as edited.
            Assert.All(new[] { "AdvanceCAD_Cz_package", "BraviRaseCz_package", "QuabevanPlusLangCz_package" },
                id => Assert.True(list.FindBundlePackage(id).RequestedPresent && list.FindBundlePackage(id).IsEditRequestState));
            // Sk is dropped, and the Db and RcBase packages stay unrequested because their modules
            // were not chosen.
            Assert.All(new[] { "QuabevanPlusLangSk_package", "QuabevanPlusDbCz_package", "QuabevanPlusRcBaseCz_package" },
                id => Assert.False(list.FindBundlePackage(id).RequestedPresent));
            Assert.Equal(FeatureState.Local, list.FindBundlePackage("BraviRaseCz_package").FindMsiFeature("QuabevanBasicFeature").RequestedState);
            Assert.Equal(FeatureState.Absent, list.FindBundlePackage("BraviRaseCz_package").FindMsiFeature("QuabevanMepFeature").RequestedState);
            // Removing Sk requests a reinstall of the Cz language package and the Cz main package,
            // but not of AdvanceCAD.
            Assert.True(list.FindBundlePackage("QuabevanPlusLangCz_package").RequestedReinstall);
            Assert.True(list.FindBundlePackage("BraviRaseCz_package").RequestedReinstall);
            Assert.False(list.FindBundlePackage("AdvanceCAD_Cz_package").RequestedReinstall);
        }

        [Fact]
        public void ChoicesAreKeptInTheBundleVariables()
        {
            var bundle = new Bundle();
            var installation = bundle.Installation;
            installation.IsCheckedState_LangSk = installation.IsCheckedState_LangCz = true;
            installation.IsCheckedState_CkBasic = installation.IsCheckedState_CkRc = true;

            // The expected CkLanguage is "Cz" although Sk is also checked.
            installation.SetCkLanguageFromCheckedState();
            installation.SetModulesFromCheckedState();
            // Loading "Arch;MEP" checks Arch and MEP. Reloading from Model.CkModules on the next
            // line must then clear them again.
            installation.CheckModulesStateFromStrModules("Arch;MEP");
            Assert.True(installation.IsCheckedState_CkArch && installation.IsCheckedState_CkMep);
            installation.CheckModulesStateFromStrModules(bundle.Model.CkModules);

            Assert.Equal("Cz", bundle.Engine.GetVariable("CkLanguage"));
            // One comma-separated slot per module, left empty when unchecked. Here Basic and RC
            // give "Basic,,,RC".
            Assert.Equal("Basic,,,RC", bundle.Engine.GetVariable("CkModules"));
            Assert.True(installation.IsCheckedState_CkBasic && installation.IsCheckedState_CkRc);
            Assert.False(installation.IsCheckedState_CkArch || installation.IsCheckedState_CkMep);

            // These boxes are set on Main, not on the installation view model, before the softlock
            // variable is written.
            bundle.Main.IsCheckedState_CkBasic = bundle.Main.IsCheckedState_CkMep = bundle.Main.IsCheckedState_CkRc = true;
            installation.SetVariableCkSoftlockModules();
            Assert.Equal("BH", bundle.Engine.GetVariable("CkSoftlockModules"));
        }
    }
}
