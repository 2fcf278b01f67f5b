using System;
using System.Diagnostics;
using System.Windows;
using System.Reflection;
using System.Linq;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using System.Security;
using System.Security.Permissions;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.IO;
using System.ComponentModel;
using CkHelper;


namespace Setup.Bootstrapper
{
    /// <summary>
    /// This is the data model for the overall wizard.
    /// It also acts as a gateway to the underlying burninstallengine (the "bootstrapper")
    /// The data model doesn't enforce which step we are going to do next, 
    /// but it is responsible for keeping the wizardsteps up-to-date
    /// </summary>
    /// 
    public class Model
    {
        private Version version;

        /// <summary>
        /// The bootstrapper must not be null. Every engine accessor goes through it on each call,
        /// so values always reflect the engine's current variables rather than a copy taken here.
        /// </summary>
        public Model(BootstrapperApplication bootstrapper) {
            this.Bootstrapper = bootstrapper;

            // Unknown stands for "nothing planned yet" until a plan is made and this is
            // overwritten.
            this.PlannedAction = LaunchAction.Unknown;

            // Starts at zero and changes only through the public setter.
            this.Result = 0;
        }

        // ---------------------------------
        // Public accessors
        // ---------------------------------

        /// <summary>
        /// Exposes the bootstrapper application to the views (wizardsteps).
        /// </summary>
        public BootstrapperApplication Bootstrapper { get; private set; }

        /// <summary>
        /// Exposes the command line that was used to launch the setup.
        /// </summary>
        public Command Command {
            get { return Bootstrapper.Command; }
        }

        /// <summary>
        /// Access to the Engine (the "bootstrapper").
        /// </summary>
        public Engine Engine {
            get { return Bootstrapper.Engine; }
        }



        /// <summary>
        /// Install is the first member and therefore the zero value. An ActualPlannedAction that
        /// was never assigned reads as Install, and reordering the members would change that
        /// default.
        /// </summary>
        public enum ActualLaunchAction {
            Install,
            Cache,
            Uninstall
        }

        /// <summary>
        /// on end setup
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// The action that was last planned. 
        /// </summary>
        public LaunchAction PlannedAction { get; set; }

        /// <summary>
        /// The actual planned action, used for the Finish Page
        /// </summary>
        [DefaultValue(ActualLaunchAction.Install)]
        public ActualLaunchAction ActualPlannedAction { get; set; }

        public enum LibraryTypes { LibDefault, LibLocal, LibShared, LibReference};

        /// <summary>
        /// Indicates whether a reboot has been forced by this package.
        /// </summary>
        public string WixBundleForcedRestartPackage
        {
            get
            {
                // Every engine accessor in this class returns null when the variable is not
                // defined. This lets callers tell an undefined variable from one set to an empty
                // string.
                if (!this.Engine.StringVariables.Contains("WixBundleForcedRestartPackage"))
                {
                    return null;
                }

                return this.Engine.StringVariables["WixBundleForcedRestartPackage"];
            }
        }

        /// <summary>
        /// User selected language
        /// </summary>
        public string CkLanguage
        {
            get
            {
                if (!this.Engine.StringVariables.Contains("CkLanguage"))
                {
                    return null;
                }

                return this.Engine.StringVariables["CkLanguage"];
            }

            set
            {
                // The setter writes straight into the engine variable, so the engine sees the new
                // value right away.
                this.Engine.StringVariables["CkLanguage"] = value;
            }
        }

        /// <summary>
        /// User selected modules
        /// </summary>
        public string CkModules
        {
            get
            {
                if (!this.Engine.StringVariables.Contains("CkModules"))
                {
                    return null;
                }

                return this.Engine.StringVariables["CkModules"];
            }

            set
            {
                this.Engine.StringVariables["CkModules"] = value;
            }
        }

        /// <summary>
        /// Gets the product's version. The bootstrapper application assembly version does not usually match that
        /// of the bootstrapped product.
        /// </summary>
        /// <value>The product's version.</value>
        public Version Version {
            get {
                if (null == this.version) {
                    // Reads the file version of the assembly holding this code, not the bundle's.
                    // The result is computed once and kept in the field.
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(assembly.Location);

                    // FileVersion must be a dotted version with at least major.minor. A null or
                    // malformed value throws here, and because nothing is stored, it throws again
                    // on every access.
                    this.version = new Version(fileVersion.FileVersion);
                }

                return this.version;
            }
        }

        /// <summary>
        /// Gets the version of the bundle.
        /// </summary>
        /// <value>The bundle version.</value>
        public string BundleVersion {
            get {
                // the builder.cs pass this to the burn
                if (BraviRa.Model.Engine.StringVariables.Contains("WixBundleVersion")) {
                    return BraviRa.Model.Engine.StringVariables["WixBundleVersion"];
                }

                return "";
            }
        }

        public Version BundleVersionObj {
            get {
                // the builder.cs pass this to the burn
                if (!string.IsNullOrEmpty(BraviRa.Model.BundleVersion)) {
                    return new Version(BraviRa.Model.BundleVersion);
                }
                return new Version(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Gets the name of the product (bundle) being installed.
        /// </summary>
        /// <value>The product name.</value>
        public string ProductName {
            get {
                if (!this.Engine.StringVariables.Contains("WixBundleName")) {
                    return null;
                }

                return this.Engine.StringVariables["WixBundleName"];
            }
        }

        /// <summary>
        /// Gets and sets folder for install QUABEVAN
        /// </summary>
        public string InstallDirectory {
            get {
                if (!this.Engine.StringVariables.Contains("CkInstallFolder")) {
                    return null;
                }

                return Engine.StringVariables["CkInstallFolder"];
            }
            set {
                Engine.StringVariables["CkInstallFolder"] = value;
            }
        }

        /// <summary>
        /// Gets and sets folder for quabevan part
        /// </summary>
        public string InstallCkSubFolder {
            get {
                if (!Engine.StringVariables.Contains("CkInstallCkSubFolder")) {
                    return null;
                }

                return Engine.StringVariables["CkInstallCkSubFolder"];
            }
            set {
                Engine.StringVariables["CkInstallCkSubFolder"] = value;
            }
        }

        /// <summary>
        /// Gets and sets folder for resources part
        /// </summary>
        public string InstallRcSubFolder {
            get {
                if (!Engine.StringVariables.Contains("CkInstallRcSubFolder")) {
                    return null;
                }

                return Engine.StringVariables["CkInstallRcSubFolder"];
            }
            set {
                Engine.StringVariables["CkInstallRcSubFolder"] = value;
            }
        }

        /// <summary>
        /// Gets and sets folder for lib QUABEVAN
        /// </summary>
        public string LibraryDirectory {
            get {
                if (!Engine.StringVariables.Contains("CkLibraryFolder")) {
                    return null;
                }

                return Engine.StringVariables["CkLibraryFolder"];
            }
            set {
                Engine.StringVariables["CkLibraryFolder"] = value;
            }
        }

        /// <summary>
        /// Gets default folder for lib QUABEVAN
        /// </summary>
        public static string LibraryDefaultDirectory {
            get {
                return "";
            }
        }

        /// <summary>
        /// Gets and sets lib type QUABEVAN
        /// </summary>
        public string LibraryType {
            get {
                if (!Engine.StringVariables.Contains("CkLibraryType")) {
                    return null;
                }

                return Engine.StringVariables["CkLibraryType"];
            }
            set {
                Engine.StringVariables["CkLibraryType"] = value;
            }
        }

        /// <summary>
        /// Gets and sets backup folder for CkI files
        /// </summary>
        public string CkBackupSubFolderName {
            get {
                if (!Engine.StringVariables.Contains("CkBackupFolderName")) {
                    return null;
                }

                return Engine.StringVariables["CkBackupFolderName"];
            }
            set {
                Engine.StringVariables["CkBackupFolderName"] = value;
            }
        }

        /// <summary>
        /// Gets and sets backup folder for Ac18 files
        /// </summary>
        public string CkRcBackupSubFolderName {
            get {
                if (!Engine.StringVariables.Contains("CkRcBackupFolderName")) {
                    return null;
                }

                return Engine.StringVariables["CkRcBackupFolderName"];
            }
            set {
                Engine.StringVariables["CkRcBackupFolderName"] = value;
            }
        }

        /// <summary>
        /// Gets and sets program data folder for backup CKI files
        /// </summary>
        public string CkProgramDataFolderBackup {
            get {
                if (!Engine.StringVariables.Contains("CkProgramDataFolderBackup")) {
                    return null;
                }

                return Engine.StringVariables["CkProgramDataFolderBackup"];
            }
            set {
                Engine.StringVariables["CkProgramDataFolderBackup"] = value;
            }
        }

        /// <summary>
        /// Gets and sets program data folder for backup Ac18 files
        /// </summary>
        public string CkRcProgramDataFolderBackup {
            get {
                if (!Engine.StringVariables.Contains("CkRcProgramDataFolderBackup")) {
                    return null;
                }

                return Engine.StringVariables["CkRcProgramDataFolderBackup"];
            }
            set {
                Engine.StringVariables["CkRcProgramDataFolderBackup"] = value;
            }
        }

        /// <summary>
        /// Gets and sets softlock to installed modules
        /// </summary>
        public string CkSoftlockModules {
            get {
                if (!Engine.StringVariables.Contains("CkSoftlockModules")) {
                    return null;
                }

                return Engine.StringVariables["CkSoftlockModules"];
            }
            set {
                Engine.StringVariables["CkSoftlockModules"] = value;
            }
        }

        /// <summary>
        /// Gets program data folder so that backup can be restored
        /// </summary>
        public string CkProgramDataFolder {
            get {
                if (!Engine.StringVariables.Contains("CkProgramDataFolder")) {
                    return null;
                }

                return Engine.StringVariables["CkProgramDataFolder"];
            }
        }

        /// <summary>
        /// Gets program data folder so that backup can be restored
        /// </summary>
        public string CkRcProgramDataFolder {
            get {
                if (!Engine.StringVariables.Contains("CkRcProgramDataFolder")) {
                    return null;
                }

                return Engine.StringVariables["CkRcProgramDataFolder"];
            }
        }

        /// <summary>
        /// For LayOut
        /// </summary>
        public string LayoutDirectory {
            get {
                if (!this.Engine.StringVariables.Contains("WixBundleLayoutDirectory")) {
                    return null;
                }

                return this.Engine.StringVariables["WixBundleLayoutDirectory"];
            }
            set {
                // Writing WixBundleLayoutDirectory sets the folder that a layout action copies the
                // bundle into. IsLayoutToSameFolder compares against this value.
                this.Engine.StringVariables["WixBundleLayoutDirectory"] = value;
            }
        }

        /// <summary>
        /// CAD version currently being installed (string)
        /// </summary>
        public string CkAdvanceCadVersion {
            get {
                if (!Engine.StringVariables.Contains("CkAdvanceCadVersion")) {
                    return null;
                }

                return Engine.StringVariables["CkAdvanceCadVersion"];
            }
        }

        /// <summary>
        /// CAD patch version currently being installed (string)
        /// </summary>
        public string CkAdvanceCadVersionPatch {
            get {
                if (!Engine.StringVariables.Contains("CkAdvanceCadVersionPatch")) {
                    return null;
                }

                return Engine.StringVariables["CkAdvanceCadVersionPatch"];
            }
        }

        /// <summary>
        /// CAD version installed (string)
        /// </summary>
        public string CkAdvanceCadVersionInstalled {
            get {
                if (!Engine.StringVariables.Contains("CkAdvanceCadVersionInstalled")) {
                    return null;
                }

                return Engine.StringVariables["CkAdvanceCadVersionInstalled"];
            }
        }

        /// <summary>
        /// CAD installed?
        /// </summary>
        public bool CkAdvanceCadInstalled {
            get {
                // All three conditions must hold: a non-empty installed version, a defined install
                // folder variable, and icad.exe present in that folder. A recorded version without
                // the executable on disk gives false.
                if (string.IsNullOrEmpty(BraviRa.Model.CkAdvanceCadVersionInstalled)) {
                    return false;
                }

                if (!Engine.StringVariables.Contains("CkAdvanceCadInstallDir")) {
                    return false;
                }

                string icadExePath = System.IO.Path.Combine(Engine.StringVariables["CkAdvanceCadInstallDir"], "icad.exe");
                return File.Exists(icadExePath);
            }
        }

        /// <summary>
        /// A array contains tag in burn.manifest BundleTag
        /// </summary>
        public string BundleTag {
            get {
                if (!this.Engine.StringVariables.Contains("WixBundleTag")) {
                    return null;
                }
                return this.Engine.StringVariables["WixBundleTag"];
            }
        }

        /// <summary>
        /// To exe file name where is 
        /// </summary>
        public string BundleOriginalSource {
            get {
                if (!this.Engine.StringVariables.Contains("WixBundleOriginalSource")) {
                    return null;
                }
                return this.Engine.StringVariables["WixBundleOriginalSource"];
            }
        }
        
        /// <summary>
        /// To exe file name where is
        /// </summary>
        public string BundleOriginalSourceFolder {
            get {
                if (!this.Engine.StringVariables.Contains("WixBundleOriginalSourceFolder")) {
                    return null;
                }
                return this.Engine.StringVariables["WixBundleOriginalSourceFolder"];
            }
        }

        /// <summary>
        /// Only filename from BundleOriginalSource.
        /// </summary>
        public string BundleOriginalProcessFile {
            get {
                // Gives null when BundleOriginalSource is absent, since Path.GetFileName returns
                // null for null input.
                return Path.GetFileName(BraviRa.Model.BundleOriginalSource);                
            }
        }

        /// <summary>
        /// separating detection whether the handling is much (ISO 9.1)
        /// in case of an installation or well pointing to the same files
        /// layout and installation, if so, it is not good to copy files
        /// into themselves ...
        /// </summary>
        public bool IsLayoutToSameFolder {
            get {
                // Both BundleOriginalSourceFolder and LayoutDirectory must be set, because
                // Path.GetFullPath throws on null or empty input. Resolving to full paths and
                // trimming the trailing backslash makes "C:\Setup\" and "C:\Setup" compare equal.
                // Relative paths are resolved against the current directory first.
                string sourceFolder = Path.GetFullPath(BundleOriginalSourceFolder).TrimEnd('\\');
                string layoutFolder = Path.GetFullPath(LayoutDirectory).TrimEnd('\\');
                // Case is ignored because Windows paths are case-insensitive, so "C:\Setup" and
                // "c:\setup" count as the same folder.
                return string.Compare(sourceFolder, layoutFolder, StringComparison.InvariantCultureIgnoreCase) == 0;
            }
        }

        /// <summary>
        /// Require Windows 7 or greater
        /// </summary>
        public bool IsSupportedSystem {
            get {
                Version winW7 = new Version(6, 1);

                string versionNt64 = Engine.StringVariables.Contains("VersionNT64") ? BraviRa.Model.Engine.StringVariables["VersionNT64"] : "0.0.0.0";
                // The value must parse as at least major.minor. Otherwise the Version constructor
                // throws instead of the property returning false.
                Version winRealNumber = new Version(versionNt64);

                // The architecture plays no part here. For example, 10.0 and 6.2 pass, while 6.0
                // does not.
                return winRealNumber >= winW7;
            }
        }

        /// <summary>
        /// Obsolete english, polish, czecky or slovensky language pack!
        /// </summary>
        public bool IsUnsupportedLangPackInstalled {
            get {
                return false;
            }
        }

        /// <summary>
        /// Obsolete icad instaled (also eval or local)
        /// </summary>
        [DefaultValue(false)]
        public bool IsOtherVerIcadInstalled { get; set; }


        /// <summary>
        /// Is ServicePack install?
        /// </summary>
        public bool BundleIsServicePack {
            get {
                if (BundleTag == null) {
                    return false;
                }
                // This is a case-sensitive substring match, so any tag containing "ServicePack"
                // counts. One tag can make several of these Bundle flags true at once.
                return BundleTag.Contains("ServicePack");
            }
        }

        /// <summary>
        /// Is Hotfix install?
        /// </summary>
        public bool BundleIsHotfix {
            get {
                if (BundleTag == null) {
                    return false;
                }
                // Same substring rule as BundleIsServicePack, so "Hotfix" anywhere in the tag is
                // enough.
                return BundleTag.Contains("Hotfix");
            }
        }

        /// <summary>
        /// Is AddosSK Install?
        /// </summary>
        public bool BundleIsInstallAddonSk {
            get {
                if (BundleTag == null) {
                    return false;
                }
                // Same substring rule as BundleIsServicePack: "AddonSkInstall" anywhere in the tag
                // matches.
                return BundleTag.Contains("AddonSkInstall");
            }
        }

        /// <summary>
        /// Is SZDC Install?
        /// </summary>
        public bool BundleIsInstallSZDC {
            get {
                if (BundleTag == null) {
                    return false;
                }
                // Same substring rule as BundleIsServicePack: "SzdcInstall" anywhere in the tag
                // matches.
                return BundleTag.Contains("SzdcInstall");
            }
        }

        /// <summary>
        /// QUABEVAN version (string)
        /// </summary>
        public string CkVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("CkVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["CkVersionPreviousVer"];
            }
        }

        public Version CkVersionPreviousVerObj {
            get {
                // burn pass empty string.
                if (!string.IsNullOrEmpty(BraviRa.Model.CkVersionPreviousVer)) {
                    return new Version(BraviRa.Model.CkVersionPreviousVer);
                }
                return null;
            }
        }

        /// <summary>
        /// QUABEVAN language pack version (string)
        /// </summary>
        public string CkLangPackCzVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("CkLangPackCzVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["CkLangPackCzVersionPreviousVer"];
            }
        }

        /// <summary>
        /// QUABEVAN language pack version (string)
        /// </summary>
        public string CkLangPackEnVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("CkLangPackEnVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["CkLangPackEnVersionPreviousVer"];
            }
        }

        /// <summary>
        /// QUABEVAN language pack version (string)
        /// </summary>
        public string CkLangPackPlVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("CkLangPackPlVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["CkLangPackPlVersionPreviousVer"];
            }
        }

        /// <summary>
        /// QUABEVAN language pack version (string)
        /// </summary>
        public string CkLangPackSkVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("CkLangPackSkVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["CkLangPackSkVersionPreviousVer"];
            }
        }

        /// <summary>
        /// Resources language pack version (string)
        /// </summary>
        public string RcLangPackCzVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("RcLangPackCzVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["RcLangPackCzVersionPreviousVer"];
            }
        }

        /// <summary>
        /// Resources language pack version (string)
        /// </summary>
        public string RcLangPackEnVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("RcLangPackEnVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["RcLangPackEnVersionPreviousVer"];
            }
        }

        /// <summary>
        /// Resources language pack version (string)
        /// </summary>
        public string RcLangPackPlVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("RcLangPackPlVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["RcLangPackPlVersionPreviousVer"];
            }
        }

        /// <summary>
        /// Resources language pack version (string)
        /// </summary>
        public string RcLangPackSkVersionPreviousVer {
            get {
                if (!Engine.StringVariables.Contains("RcLangPackSkVersionPreviousVer")) {
                    return null;
                }

                return Engine.StringVariables["RcLangPackSkVersionPreviousVer"];
            }
        }
        
        /// <summary>
        /// Gets where is this install. QUABEVAN InstallFolder
        /// </summary>
        public string CkProductCkInstallFolder {
            get {
                if (!Engine.StringVariables.Contains("CkProductCkInstallFolder")) {
                    return null;
                }

                return Engine.StringVariables["CkProductCkInstallFolder"];
            }
        }

        /// <summary>
        /// Gets where is this install. RESOURCES InstallFolder
        /// </summary>
        public string CkProductRcInstallFolder {
            get {
                if (!Engine.StringVariables.Contains("CkProductRcInstallFolder")) {
                    return null;
                }

                return Engine.StringVariables["CkProductRcInstallFolder"];
            }
        }

        /// <summary>
        /// Base folder of the installed product
        /// </summary>
        public string CkProductInstallDirectoryBase {
            get {
                string productFolder = "";
                // The Ck folder takes precedence. The Rc folder is used only when the Ck one is
                // missing or empty.
                if (!string.IsNullOrEmpty(CkProductCkInstallFolder)) {
                    productFolder = CkProductCkInstallFolder;
                } else if (!string.IsNullOrEmpty(CkProductRcInstallFolder)) {
                    productFolder = CkProductRcInstallFolder;
                }

                // With neither folder set this returns an empty string, not null.
                if (string.IsNullOrEmpty(productFolder)) {
                    return productFolder;
                }

                // Climbs two folder levels from whichever product folder was found, so
                // "C:\Apps\Vendor\Ck\Bin" gives "C:\Apps\Vendor". A trailing backslash counts as
                // one of the two levels: "C:\Apps\Vendor\Ck\" also gives "C:\Apps\Vendor". Close
                // to a drive root the result can be the root itself or null.
                return Path.GetDirectoryName(Path.GetDirectoryName(productFolder));
            }
        }

        /// <summary>
        /// Desired installation language id
        /// </summary>
        [DefaultValue("")]
        public string CkLanguageUi { get; set; }

        /// <summary>
        /// Setup mode Full/Patch
        /// </summary>
        public bool IsSetupModeServicePack {
            get {
                // ServicePack (default for mst generator) / Full
                return !(Engine.StringVariables.Contains("CkSetupModeServicePack") && string.Compare(Engine.StringVariables["CkSetupModeServicePack"], "false", true) == 0);
            }
        }

        public bool IsAddonSkCompile {
            get {
                // Only the variable's presence is checked. Its value, even "false" or empty, does
                // not matter.
                return Engine.StringVariables.Contains("CkIsAddonsSkCompile");
            }
        }

        public bool IsSzdcCompile {
            get {
                // Same presence-only rule as IsAddonSkCompile: any value, including empty, makes
                // this true.
                return Engine.StringVariables.Contains("CkIsSzdcCompile");
            }
        }
    }
}
