using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Collects related bundles found during detection into three lists, and turns them, together
    /// with this bundle's flags, into one installation state.
    /// </summary>
    public class RelatedBundleManager
    {
        #region bundle data storage

        /// <summary>
        /// Ck Bundle informations data structure
        /// </summary>
        public class CkBundleData
        {
            /// <summary>
            /// Current version version string
            /// </summary>
            public const string currentVersionDef = "CURVER";

            /// <summary>
            /// Bundle is detected so is installed with higher version
            /// </summary>
            public bool isDetected = false;

            /// <summary>
            /// version of Ck Bundle like "24.0.0.0"
            /// </summary>
            public System.Version ckVersion;

            /// <summary>
            /// ver as string
            /// </summary>
            public string ckVersionStr;

            /// <summary>
            /// Bundle Id from detection
            /// </summary>
            public String bundleId = "";
                       
             /// <summary>
             /// Initializing constructor
             /// </summary>
             /// <param name="version">version</param>
             /// <param name="bundleType">bundle type - build in this bundle is not used and instead is used the param bundleId</param>
            public CkBundleData(string version, BundleType bundleType)
            {
                // constructor
                this.isDetected = false;
                this.bundleId = "";

                // set version
                SetVersion(version);
            }

            /// <summary>
            /// Initializing constructor
            /// </summary>
            /// <param name="version">version</param>
            /// <param name="bundleType">bundle type</param>
            /// <param name="bundleId">bundle ID</param>
            public CkBundleData(string version, BundleType bundleType, String bundleId)
            {
                // constructor
                this.isDetected = false;
                this.bundleId = bundleId;

                // set version
                SetVersion(version);
            }

            /// <summary>
            /// Set the version
            /// </summary>
            /// <param name="version">version input (w/ recognizes signal "CURVER")</param>
            public void SetVersion(string version)
            {
                this.ckVersionStr = version;

                // checks the signal "CURVER"
                if (String.Equals(currentVersionDef, this.ckVersionStr))
                {
                    // "CURVER" stands for this bundle's own version, read from
                    // BraviRa.Model.BundleVersion at the moment of the call.
                    this.ckVersionStr = BraviRa.Model.BundleVersion;
                }

                this.ckVersion = new System.Version(this.ckVersionStr);
            }
        }

        #endregion

        #region list

        /// <summary>
        /// Type of updating or sp
        /// </summary>
        public enum BundleType
        {
            install = 0,
            hotfix = 1,
            addon = 2
        }

        /// <summary>
        /// List of detected install updates
        /// </summary>
        public List<CkBundleData> listCkInstall_OlderVer;

        /// <summary>
        /// List of detected install updates
        /// </summary>
        public List<CkBundleData> listCkInstall_NewerVer;

        /// <summary>
        /// List of detected SP hotfixes
        /// </summary>
        public List<CkBundleData> listCkHotfix_NewerVer;

        #endregion

        #region current version

        /// <summary>
        /// Info about Ck current version (now is bundle installation)
        /// </summary>
        public CkBundleData CkInstall_VerCurrent = new CkBundleData("CURVER", BundleType.install);


        /// <summary>
        /// Info about Ck SP current version (now is bundle sp)
        /// </summary>
        public CkBundleData CkHotfix_VerCurrent = new CkBundleData("CURVER", BundleType.hotfix);


        /// <summary>
        /// Info about installed AddonSklad
        /// </summary>
        public CkBundleData CkAddonSk_VerAny = new CkBundleData("CURVER", BundleType.addon);

        /// <summary>
        /// Info if some setup is alredy installed and we have to modify it 
        /// </summary>
        public bool IsInstalled = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Field initializers run before this body, so the three current-version records have
        /// already called SetVersion with BraviRa.Model.BundleVersion. That value must be a valid
        /// version when the manager is created, or construction throws.
        /// </summary>
        public RelatedBundleManager()
        {
            this.listCkInstall_OlderVer = new List<CkBundleData>();
            this.listCkInstall_NewerVer = new List<CkBundleData>();
            this.listCkHotfix_NewerVer = new List<CkBundleData>();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Get the installation state according to the detect bundles result
        /// </summary>    
        public InstallationViewModel.InstallationState GetInstallStateFromDetectBundles()
        {
            // Each getter returns null for an empty list, so every use below checks for null
            // before reading isDetected.
            CkBundleData ckInstall_DetectOlderVer = GetOlderVersionInstallDetect();
            CkBundleData ckInstall_DetectLatestVer = GetLatestVersionInstallDetect();
            CkBundleData ckHotfix_DetectLatestVer = GetLatestVersionHotfixDetect();

            // TRACER
            BraviRa.Log(LogLevel.Verbose, "AB : GetInstallStateFromDetectBundles() : BundleIsInstallSZDC = " + BraviRa.Model.BundleIsInstallSZDC.ToString());
            BraviRa.Log(LogLevel.Verbose, "AB : GetInstallStateFromDetectBundles() : BundleIsInstallAddonSk = " + BraviRa.Model.BundleIsInstallAddonSk.ToString());
            BraviRa.Log(LogLevel.Verbose, "AB : GetInstallStateFromDetectBundles() : BundleIsServicePack = " + BraviRa.Model.BundleIsServicePack.ToString());
            BraviRa.Log(LogLevel.Verbose, "AB : GetInstallStateFromDetectBundles() : BundleIsHotfix = " + BraviRa.Model.BundleIsHotfix.ToString());
            BraviRa.Log(LogLevel.Verbose, "AB : GetInstallStateFromDetectBundles() : IsInstalled = " + IsInstalled.ToString());
            BraviRa.Log(LogLevel.Verbose, "AB : GetInstallStateFromDetectBundles() : Action = " + BraviRa.Model.Command.Action.ToString());
            // END TRACER

            // ready for updates
            // SERVICE PACK
            if (BraviRa.Model.BundleIsServicePack || BraviRa.Model.BundleIsHotfix)
            {
                // When installed, only Uninstall returns here. Every other action falls through to
                // dsHotfix_DetectedPresent below.
                if (IsInstalled)
                {
                    if (BraviRa.Model.Command.Action == LaunchAction.Uninstall)
                        return InstallationViewModel.InstallationState.dsHotfix_Uninstall;
                }
                if (IsInstalled)
                {
                    // CkInstall found in ARP, don't need to detect this bundle, so everything is ready
                    return InstallationViewModel.InstallationState.dsHotfix_DetectedPresent;
                }
                else
                {
                    // Checks run in priority order and the first hit wins. A newer hotfix outranks
                    // a newer base install, which outranks the current base version.
                    if (ckHotfix_DetectLatestVer != null && ckHotfix_DetectLatestVer.isDetected)
                        return InstallationViewModel.InstallationState.dsHotfix_DetectedNewerHotfixVersion;

                    if (ckInstall_DetectLatestVer != null && ckInstall_DetectLatestVer.isDetected)
                        return InstallationViewModel.InstallationState.dsHotfix_DetectedNewerBaseVersion;

                    // isDetected on CkInstall_VerCurrent is set false at construction and this
                    // class never sets it true, so this state applies only once a caller sets the
                    // field.
                    if (this.CkInstall_VerCurrent.isDetected)
                        return InstallationViewModel.InstallationState.dsHotfix_DetectedActualBaseVersion;

                    return InstallationViewModel.InstallationState.dsHotfix_ReadyToInstall;
                }
            }
            // INSTALLATION
            else
            {
                if (IsInstalled)
                {
                    // CkInstall found in ARP, don't need to detect this bundle, so everything is ready
                    return InstallationViewModel.InstallationState.dsInst_DetectedPresent;
                }
                else
                {
                    // Same priority as the hotfix path: newer hotfix, then newer install, then
                    // current hotfix, then older install.
                    if (ckHotfix_DetectLatestVer != null && ckHotfix_DetectLatestVer.isDetected)
                        return InstallationViewModel.InstallationState.dsInst_DetectNewerHotfixVersion;

                    if (ckInstall_DetectLatestVer != null && ckInstall_DetectLatestVer.isDetected)
                        return InstallationViewModel.InstallationState.dsInst_DetectNewerVersion;

                    // CkHotfix_VerCurrent.isDetected starts false and is only true if a caller
                    // sets it.
                    if (this.CkHotfix_VerCurrent.isDetected)
                        return InstallationViewModel.InstallationState.dsInst_DetectActualHotfixVersion;

                    // An older install alone gives ReadyToUpdate. It is ignored whenever a newer
                    // install, a newer hotfix or the current hotfix is detected.
                    if (ckInstall_DetectOlderVer != null && ckInstall_DetectOlderVer.isDetected)
                        return InstallationViewModel.InstallationState.dsInst_ReadyToUpdate;

                    return InstallationViewModel.InstallationState.dsInst_ReadyToInstall;
                }
            }
        }

        /// <summary>
        /// Add to list of bundles
        /// Adds detected old-versioned Installation package to the list
        /// </summary>
        /// <param name="version"></param>
        /// <param name="bundleId"></param>
        public void AddToListCkInstall_OlderVer(String version, String bundleId)
        {
            // If the list has been replaced by null, the bundle is dropped without notice.
            if (this.listCkInstall_OlderVer != null)
            {
                CkBundleData bundle = new CkBundleData(version, BundleType.install, bundleId);
                // The decision logic reads isDetected on the chosen bundle, so it is set true
                // here.
                bundle.isDetected = true;

                this.listCkInstall_OlderVer.Add(bundle);
            }
        }

        /// <summary>
        /// Add to list of bundles
        /// Adds detected newer-versioned Installation package to the list
        /// </summary>
        /// <param name="version"></param>
        /// <param name="bundleId"></param>
        public void AddToListCkInstall_NewerVer(String version, String bundleId)
        {
            if (this.listCkInstall_NewerVer != null)
            {
                CkBundleData bundle = new CkBundleData(version, BundleType.install, bundleId);
                bundle.isDetected = true;

                this.listCkInstall_NewerVer.Add(bundle);
            }
        }

        /// <summary>
        /// Add to list of bundles
        /// Adds detected newer-versioned Hotfix package to the list
        /// </summary>
        /// <param name="version"></param>
        /// <param name="bundleId"></param>
        public void AddToListCkHotfix_NewerVer(String version, String bundleId)
        {
            if (this.listCkHotfix_NewerVer != null)
            {
                CkBundleData bundle = new CkBundleData(version, BundleType.hotfix, bundleId);
                bundle.isDetected = true;

                this.listCkHotfix_NewerVer.Add(bundle);
            }
        }

        /// <summary>
        /// Get last-versioned old-version Installation package bundle from detection
        /// </summary>
        public CkBundleData GetOlderVersionInstallDetect()
        {
            CkBundleData result = null;
            // Throws NullReferenceException if the list field has been set to null; returns null
            // for an empty list.
            foreach (CkBundleData bundle in this.listCkInstall_OlderVer)
            {
                // Version compares part by part, so 24.0.10 beats 24.0.9. An unset part counts as
                // lower, so 24.0 is below 24.0.0. On equal versions the first one added is kept,
                // because the test is strict.
                if (result == null || (bundle.ckVersion > result.ckVersion))
                {
                    result = bundle;
                }
            }
            return result;
        }

        /// <summary>
        /// Get last-versioned Installation package bundle from detection
        /// </summary>
        public CkBundleData GetLatestVersionInstallDetect()
        {
            CkBundleData result = null;
            foreach (CkBundleData bundle in this.listCkInstall_NewerVer)
            {
                // Same selection rule as GetOlderVersionInstallDetect: highest version, first
                // added on a tie, null when empty.
                if (result == null || (bundle.ckVersion > result.ckVersion))
                {
                    result = bundle;
                }
            }
            return result;
        }

        /// <summary>
        /// Get last-versioned Hotfix package bundle from detection
        /// </summary>
        public CkBundleData GetLatestVersionHotfixDetect()
        {
            CkBundleData result = null;
            foreach (CkBundleData bundle in this.listCkHotfix_NewerVer)
            {
                // Same selection rule as GetOlderVersionInstallDetect: highest version, first
                // added on a tie, null when empty.
                if (result == null || (bundle.ckVersion > result.ckVersion))
                {
                    result = bundle;
                }
            }
            return result;
        }

        /// <summary>
        /// Get Installation package bundle from detection by bundle Id
        /// </summary>
        public CkBundleData GetInstallDetectByBundleId(String bundleId)
        {
            // Searches only the newer-install list, never the older one. Ids compare ordinal and
            // case-sensitive, the first match wins, and no match gives null.
            foreach (CkBundleData bundle in this.listCkInstall_NewerVer)
            {
                if (String.Equals(bundleId, bundle.bundleId))
                    return bundle;
            }

            return null;
        }

        /// <summary>
        /// Get the Hotfix package bundle from detection by bundle Id
        /// </summary>
        public CkBundleData GetHotfixDetectByBundleId(String bundleId)
        {
            foreach (CkBundleData bundle in this.listCkHotfix_NewerVer)
            {
                // Searches only the newer-hotfix list. The match is ordinal and case-sensitive,
                // and no match gives null.
                if (String.Equals(bundleId, bundle.bundleId))
                    return bundle;
            }

            return null;
        }

        #endregion
    }
}
