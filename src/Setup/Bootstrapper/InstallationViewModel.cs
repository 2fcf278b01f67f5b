/*
 * Drives a WiX Burn bootstrapper through detect, plan and apply by handling the engine events it
 * subscribes to in the constructor, and keeps the user's module and language choices as checkbox
 * flags. The detect handlers fill BundlePackageList and a RelatedBundleManager. OnDetectComplete
 * turns them into an InstallationState, sets default or command-line selections, and then either
 * shows the UI or plans at once. SaveCheckFeaturesToRequestState maps the flags to per-package and
 * per-feature requests, which the plan handlers read back. A change can span three chained engine
 * passes (Cache, Uninstall and Install), tracked in BraviRa.Model.ActualPlannedAction and advanced
 * by re-detecting after each apply.
 */
namespace Setup.Bootstrapper {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Threading;
    using System.ComponentModel;
    using System.Windows;

    using GalaSoft.MvvmLight;

    using Microsoft.Tools.WindowsInstallerXml;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    using Setup.Bootstrapper.InstallData;

    /// <summary>
    /// Model of install state.
    /// </summary>
    public class InstallationViewModel : GalaSoft.MvvmLight.ViewModelBase {
        /// <summary>
        /// Root view model passed to the constructor. The handlers read its UserAction, LayoutType,
        /// Canceled flag and window handle, and push checkbox states back to the visible UI through
        /// it.
        /// </summary>
        private MainViewModel rootViewModel;
        /// <summary>
        /// Id of the package Burn restarted for, copied from WixBundleForcedRestartPackage only on
        /// the resume-after-reboot path of OnDetectComplete. While it is non-empty,
        /// OnPlanPackageBegin sets packages planned before the matching one to None, then clears
        /// it.
        /// </summary>
        private string szAfterForcedRestartPackage;
        /// <summary>
        /// Handshake flag between StartTimeSplashScreen and ShowDelayedMainView. When true, the
        /// next ShowDelayedMainView call shows the window; when false, that call only sets it to
        /// true. Because it starts true, the view shows on the first call if no splash timer was
        /// started.
        /// </summary>
        private bool isDetectCompleteOrDelayed = true;
        /// <summary>
        /// Packages and their MSI features as reported by detect, looked up by package id. The
        /// user's requested states are stored on these entries and read back by the plan handlers.
        /// </summary>
        private BundlePackageList bundlePackageList = new BundlePackageList();

        /// <summary>
        /// The states fall into generic detect and apply results, failure reasons for the UI, and
        /// hotfix, install and Sk add-on groups returned by
        /// RelatedBundleManager.GetInstallStateFromDetectBundles. OnDetectComplete decides
        /// automatic planning from them, and ShowDelayedMainView picks the page sequence from them.
        /// </summary>
        public enum InstallationState {
            Initializing,
            DetectedAbsent,
            DetectedPresent,
            Applying,
            Applied,
            Failed,
            Failed_RunningIcad,
            Failed_UnsupportedSystem,
            Failed_UnsupportedLangPackInstalled,
            Failed_OtherVerIcadInstalled,
            Failed_PackageDownloadUrl,
            Failed_PackageMismatch,
            Failed_NoSetupModeServicePack,

            // Hotfix package conditions
            dsHotfix_ReadyToInstall,
            dsHotfix_Uninstall,
            dsHotfix_DetectedPresent,
            dsHotfix_NoDetectedBaseVersion,
            dsHotfix_DetectedActualBaseVersion,
            dsHotfix_DetectedNewerBaseVersion,
            dsHotfix_DetectedNewerHotfixVersion,

            // CAD+ package conditions
            dsInst_ReadyToInstall,
            dsInst_ReadyToUpdate,
            dsInst_DetectedPresent,
            dsInst_DetectOlderVersion,
            dsInst_DetectNewerVersion,
            dsInst_DetectNewerHotfixVersion,
            dsInst_DetectActualHotfixVersion,

            // CAD+ SK Addon package conditions
            dsInstAddonSk_ReadyToInstall,
            dsInstAddonSk_DetectedPresent,
            dsInstAddonSk_DetectAnyVersion,
            dsInstAddonSk_NoDetectedLangPackCz,
            dsInstAddonSk_NoDetectedValidCkVersion,
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rootViewModel">Reference to root view model.</param>
        public InstallationViewModel(MainViewModel rootViewModel) {
            this.rootViewModel = rootViewModel;

            // Stays Initializing until OnDetectBegin runs during an Install pass.
            this.InstallState = InstallationState.Initializing;

            // Handlers attach here, so an instance must exist before the engine starts detect;
            // events raised earlier are not seen by this class.
            BraviRa.Model.Bootstrapper.DetectBegin += OnDetectBegin;
            BraviRa.Model.Bootstrapper.DetectRelatedBundle += OnDetectedRelatedBundle;
            BraviRa.Model.Bootstrapper.DetectUpdate += OnDetectUpdate;
            BraviRa.Model.Bootstrapper.DetectPackageComplete += OnDetectPackageComplete;
            BraviRa.Model.Bootstrapper.DetectMsiFeature += OnDetectMsiFeature;
            BraviRa.Model.Bootstrapper.DetectComplete += OnDetectComplete;
            BraviRa.Model.Bootstrapper.PlanBegin += OnPlanBegin;
            BraviRa.Model.Bootstrapper.PlanPackageBegin += OnPlanPackageBegin;
            BraviRa.Model.Bootstrapper.PlanRelatedBundle += OnPlanRelatedBundle;
            BraviRa.Model.Bootstrapper.PlanMsiFeature += OnPlanMsiFeature;
            BraviRa.Model.Bootstrapper.PlanComplete += OnPlanComplete;
            BraviRa.Model.Bootstrapper.ApplyBegin += OnApplyBegin;
            BraviRa.Model.Bootstrapper.ApplyComplete += OnApplyComplete;
            BraviRa.Model.Bootstrapper.CacheAcquireBegin += OnCacheAcquireBegin;
            BraviRa.Model.Bootstrapper.CacheAcquireComplete += OnCacheAcquireComplete;
            BraviRa.Model.Bootstrapper.ExecutePackageBegin += OnExecutePackageBegin;
            BraviRa.Model.Bootstrapper.ExecutePackageComplete += OnExecutePackageComplete;
            BraviRa.Model.Bootstrapper.Error += OnError;
            BraviRa.Model.Bootstrapper.ResolveSource += OnResolveSource;
        }

        /// <summary>
        /// Gets the list of bundle packages.
        /// </summary>
        public Setup.Bootstrapper.InstallData.BundlePackageList BundlePackageList {
            get {
                return this.bundlePackageList;
            }
        }

        /// <summary>
        /// Gets whether this bundle has determined a restart is required.
        /// </summary>
        [DefaultValue(false)]
        public bool IsRestartRequired { get; set; }

        /// <summary>
        /// Gets whether this bundle has determined a restart was initiated.
        /// </summary>
        [DefaultValue(false)]
        public bool IsRestartInitiated { get; set; }

        /// <summary>
        /// error code
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// error message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets the reference of Bundle online install state.
        /// </summary>
        [DefaultValue(null)]
        public RelatedBundleManager RelatedBundleManager { get; set; }

        /// <summary>
        /// Gets or sets current state of the install.
        /// </summary>
        public InstallationState InstallState { get; set; }

        /// <summary>
        /// Gets or sets the install state before applying new state.
        /// </summary>
        public InstallationState PreApplyState { get; set; }

        /// <summary>
        /// Handles the detect restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnDetectBegin(object sender, DetectBeginEventArgs e) {
            // Cache and Uninstall passes re-run detect. Returning early keeps the package list and
            // related-bundle data gathered by the Install-pass detect, which those passes still
            // plan from.
            if (BraviRa.Model.ActualPlannedAction != Model.ActualLaunchAction.Install) {
                return;
            }
            
            // A fresh manager per detect, so versions found by an earlier detect do not carry over
            // into the new state decision.
            this.RelatedBundleManager = new RelatedBundleManager();
            this.RelatedBundleManager.IsInstalled = e.Installed;
            this.InstallState = e.Installed ?
                InstallationState.DetectedPresent : InstallationState.DetectedAbsent;

            // PlannedAction is cleared to Unknown here. OnPlanPackageBegin compares it against
            // Install, Modify, Repair, Layout and Uninstall when deciding each package.
            BraviRa.Model.PlannedAction = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Unknown;
            // Cleared so a repeated detect rebuilds the list instead of mixing with old entries;
            // OnDetectPackageComplete and OnDetectMsiFeature refill it.
            this.BundlePackageList.Clear();
        }

        /// <summary>
        /// Handles the detect restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnDetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e) {
            if (BraviRa.Model.ActualPlannedAction != Model.ActualLaunchAction.Install) {
                return;
            }

            BraviRa.Log(LogLevel.Verbose,
                "AB : OnDetectedRelatedBundle() -- Operation = " + e.Operation.ToString()
                + " -- ProductCode = " + e.ProductCode.ToString()
                + " -- RelationType = " + e.RelationType.ToString()
                + " -- Version = " + e.Version.ToString()
                + " -- BundleTag = " + e.BundleTag.ToString());

            // Null only when OnDetectBegin has not yet run during an Install pass.
            if (this.RelatedBundleManager == null)
                return;

            // Tags are matched by substring. A tag such as AddonSkInstall also contains Install,
            // so it is compared here as well as in the add-on block below.
            if (e.BundleTag.Contains("Install")) {
                // A version equal to the current bundle version marks it as installed. Older and
                // newer versions go into separate lists with their product codes for the manager's
                // later state decision.
                if (this.RelatedBundleManager.CkInstall_VerCurrent.ckVersion == e.Version) {
                    this.RelatedBundleManager.CkInstall_VerCurrent.isDetected = true;
                }

                if (e.Version < this.RelatedBundleManager.CkInstall_VerCurrent.ckVersion) {
                    this.RelatedBundleManager.AddToListCkInstall_OlderVer(e.Version.ToString(), e.ProductCode);
                }

                if (e.Version > this.RelatedBundleManager.CkInstall_VerCurrent.ckVersion) {
                    this.RelatedBundleManager.AddToListCkInstall_NewerVer(e.Version.ToString(), e.ProductCode);
                }
            }

            // Service pack and hotfix bundles share one record. Only an equal version (marked
            // detected) or a newer one (listed) is recorded; older ones are ignored.
            if (e.BundleTag.Contains("ServicePack") || e.BundleTag.Contains("Hotfix")) {
                if (this.RelatedBundleManager.CkHotfix_VerCurrent.ckVersion == e.Version) {
                    this.RelatedBundleManager.CkHotfix_VerCurrent.isDetected = true;
                }

                if (e.Version > this.RelatedBundleManager.CkHotfix_VerCurrent.ckVersion) {
                    this.RelatedBundleManager.AddToListCkHotfix_NewerVer(e.Version.ToString(), e.ProductCode);
                }
            }

            // Any version of the Sk add-on is kept. If several are reported, the last one
            // overwrites the earlier ones, and its bundle id is what OnPlanRelatedBundle removes
            // on uninstall.
            if (e.BundleTag.Contains("AddonSkInstall")) {
                this.RelatedBundleManager.CkAddonSk_VerAny.ckVersion = e.Version;
                this.RelatedBundleManager.CkAddonSk_VerAny.isDetected = true;
                this.RelatedBundleManager.CkAddonSk_VerAny.bundleId = e.ProductCode;
            }
        }

        /// <summary>
        /// Handles the detect restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnDetectUpdate(object sender, DetectUpdateEventArgs e) {
        }

        /// <summary>
        /// Handles the detect restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e) {
            if (BraviRa.Model.ActualPlannedAction != Model.ActualLaunchAction.Install) {
                return;
            }

            BraviRa.Log(LogLevel.Verbose,
                "AB : OnDetectPackageComplete - PackageId = " + e.PackageId.ToString() + " - State = " + e.State.ToString());

            // Insert or update. A package already created by OnDetectMsiFeature with Unknown state
            // gets its detected state here.
            BundlePackage bundlePackage = this.BundlePackageList.FindBundlePackage(e.PackageId);
            if (bundlePackage == null) {
                this.BundlePackageList.Add(new BundlePackage() {
                    PackageId = e.PackageId,
                    State = e.State,
                });
            } else {
                bundlePackage.State = e.State;
            }
        }

        /// <summary>
        /// Handles the detect restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnDetectMsiFeature(object sender, DetectMsiFeatureEventArgs e) {
            if (BraviRa.Model.ActualPlannedAction != Model.ActualLaunchAction.Install) {
                return;
            }

            // Features are attached to their package entry, creating the entry when the package
            // itself has not been reported yet.
            BundlePackage bundlePackage = this.BundlePackageList.FindBundlePackage(e.PackageId);
            if (bundlePackage != null) {
                MsiFeature msiFeature = bundlePackage.FindMsiFeature(e.FeatureId);
                // RequestedState starts equal to the detected state. A feature the user never
                // touches therefore keeps its current state when OnPlanMsiFeature copies
                // RequestedState into the plan.
                if (msiFeature == null) {
                    // add new NsiFeature to existing bundle package
                    bundlePackage.AddMsiFeature(new MsiFeature() {
                        PackageId = e.PackageId,
                        FeatureId = e.FeatureId,
                        State = e.State,
                        RequestedState = e.State,
                    });
                } else {
                    // set NsiFeature state to existing bundle package
                    msiFeature.State = e.State;
                }
            } else {
                // add new pakage and new NsiFeature
                BundlePackage newBundlePackage = new BundlePackage() {
                    PackageId = e.PackageId,
                    State = PackageState.Unknown,
                };

                // The feature goes into a new package entry whose State is Unknown until
                // OnDetectPackageComplete for the same id finds the entry and updates it.
                newBundlePackage.AddMsiFeature(new MsiFeature() {
                    PackageId = e.PackageId,
                    FeatureId = e.FeatureId,
                    State = e.State,
                    RequestedState = e.State,
                });

                this.BundlePackageList.Add(newBundlePackage);
            }
        }

        /// <summary>
        /// Handles the detect restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnDetectComplete(object sender, DetectCompleteEventArgs e) {
            // Pass chain: after each non-Install apply, OnApplyComplete re-runs detect and lands
            // here. Cache moves to Uninstall, Uninstall moves to Install, and each replans with
            // the original command action. Only Install and any other value fall through to the
            // code below.
            switch (BraviRa.Model.ActualPlannedAction) {
                case Model.ActualLaunchAction.Cache:
                    BraviRa.Model.ActualPlannedAction = Model.ActualLaunchAction.Uninstall;
                    BraviRa.Log(LogLevel.Verbose, "Set ActualPlannedAction = " + BraviRa.Model.ActualPlannedAction.ToString());
                    BraviRa.Plan(BraviRa.Model.Command.Action);
                    return;

                case Model.ActualLaunchAction.Uninstall:
                    BraviRa.Model.ActualPlannedAction = Model.ActualLaunchAction.Install;
                    BraviRa.Log(LogLevel.Verbose, "Set ActualPlannedAction = " + BraviRa.Model.ActualPlannedAction.ToString());
                    BraviRa.Plan(BraviRa.Model.Command.Action);
                    return;
            }

            // Resuming after a reboot restores the choices saved in the CkLanguage and CkModules
            // variables instead of applying defaults. It then plans immediately without evaluating
            // any install state.
            if (BraviRa.Model.Command.Resume == ResumeType.Reboot) {
                BraviRa.Log(LogLevel.Standard,
                    "AB : OnDetectComplete - Run afrer reboot system.  Command.Action = " + BraviRa.Model.Command.Action.ToString());
                BraviRa.Model.Engine.CloseSplashScreen();

                if (BraviRa.View != null) {
                    if (BraviRa.Model.Command.Display == Display.Full
                        || BraviRa.Model.Command.Display == Display.Passive) {

                        // Required to run on same single-threaded apartment where the correct UI objects were created.
                        BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate() {
                            BraviRa.View.Show();
                        }));
                    }
                }

                // Remembered so OnPlanPackageBegin can skip packages that were already applied
                // before the restart.
                szAfterForcedRestartPackage = BraviRa.Model.WixBundleForcedRestartPackage;

                // Both checkbox setters must run before SaveCheckFeaturesToRequestState, which
                // turns the flags into package and feature requests.
                CheckLangStateFromStrLang(BraviRa.Model.CkLanguage);
                CheckModulesStateFromStrModules(BraviRa.Model.CkModules);
                SaveCheckFeaturesToRequestState();

                if (BraviRa.View != null) {
                    if (BraviRa.Model.Command.Display == Display.Full
                        || BraviRa.Model.Command.Display == Display.Passive) {
                        BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate() {
                            // Pushes the restored checkbox states to the visible controls on the
                            // UI dispatcher.
                            this.rootViewModel.FeatureCheckedStateToUi();
                        }));
                    }
                }

                BraviRa.Plan(BraviRa.Model.Command.Action);
            } else {
                BraviRa.Log(LogLevel.Verbose, "AB : OnDetectComplete()  e.Status = " + e.Status.ToString());
                // Defaults are set on the UI dispatcher first. ParseCommandLine then overrides
                // them, and CheckInstalledStateFeatures may override both for an existing
                // installation.
                if (Hresult.Succeeded(e.Status)) {
                    BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate() {
                        var command = BraviRa.Model.Command;

                        // Interactive runs start with no module checked; passive and quiet runs
                        // start with all four modules checked. Both take the language from
                        // Switcher.UserUiLanguage.
                        if (command.Display == Display.Full) {
                            CheckDefaultStateFeatures();
                        } else {
                            CheckAllStateFeatures();
                        }

                        // Compile-specific overrides applied after the defaults. AddonSk forces Sk
                        // only; SZDC forces Cz with MEP only.
                        if (BraviRa.Model.IsAddonSkCompile == true)
                        {
                            this.IsCheckedState_LangSk = true;
                            this.IsCheckedState_LangCz = this.IsCheckedState_LangEn = this.IsCheckedState_LangPl = false;
                        }

                        if (BraviRa.Model.IsSzdcCompile == true)
                        {
                            this.IsCheckedState_LangCz = true;
                            this.IsCheckedState_LangEn = this.IsCheckedState_LangPl = this.IsCheckedState_LangSk = false;
                            this.IsCheckedState_CkArch = this.IsCheckedState_CkRc = this.IsCheckedState_CkBasic = false;
                            this.IsCheckedState_CkMep = true;
                        }

                        // The library path follows the language chosen just above, so it has to
                        // run after the compile-specific overrides.
                        SetLibraryPathToDefault();
                    }));

                    // Runs after the defaults, so command-line values win over them.
                    ParseCommandLine();

                    // A known base install directory replaces any InstallFolder argument parsed
                    // just before.
                    if (!string.IsNullOrEmpty(BraviRa.Model.CkProductInstallDirectoryBase)) {
                        BraviRa.Model.InstallDirectory = BraviRa.Model.CkProductInstallDirectoryBase;
                    }

                    // Sets InstallState. For a layout command it instead starts layout planning
                    // and leaves the state as OnDetectBegin set it.
                    SetInstallStateFromDetectBundles();
                    BraviRa.Log(LogLevel.Verbose, "AB : Detect InstallState = " + this.InstallState.ToString());

                    // For an existing installation, an update, a service pack or a hotfix, the
                    // checkboxes are rebuilt from what detect found. This replaces both the
                    // defaults and any command-line modules.
                    if (this.InstallState == InstallationViewModel.InstallationState.dsInst_ReadyToUpdate
                        || this.InstallState == InstallationViewModel.InstallationState.dsInst_DetectOlderVersion
                        || this.InstallState == InstallationViewModel.InstallationState.dsInst_DetectedPresent
                        || this.InstallState == InstallationViewModel.InstallationState.DetectedPresent
                        || BraviRa.Model.BundleIsServicePack
                        || BraviRa.Model.BundleIsHotfix) {
                        CheckInstalledStateFeatures();
                    }
                    
                    // Non-interactive runs plan automatically only for the states listed. Any
                    // other state, including every failure state, ends the engine with exit code
                    // 0.
                    if (BraviRa.Model.Command.Display != Display.Full) {
                        if (this.InstallState == InstallationViewModel.InstallationState.dsInst_ReadyToInstall
                            || this.InstallState == InstallationViewModel.InstallationState.dsInst_ReadyToUpdate
                            || this.InstallState == InstallationViewModel.InstallationState.dsInst_DetectedPresent
                            || this.InstallState == InstallationViewModel.InstallationState.dsHotfix_DetectedPresent
                            || this.InstallState == InstallationViewModel.InstallationState.dsHotfix_ReadyToInstall
                            || this.InstallState == InstallationViewModel.InstallationState.dsHotfix_Uninstall
                            || this.InstallState == InstallationViewModel.InstallationState.dsInstAddonSk_ReadyToInstall
                            || this.InstallState == InstallationViewModel.InstallationState.dsInstAddonSk_DetectedPresent
                            || this.InstallState == InstallationViewModel.InstallationState.dsInstAddonSk_DetectAnyVersion) {
                            BraviRa.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");

                            if (BraviRa.View != null) {
                                if (BraviRa.Model.Command.Display == Display.Passive) {
                                    try {
                                        BraviRa.Log(LogLevel.Verbose, "Show Ui passive.");
                                        // Passive UI shows progress for the command's own action,
                                        // so UserAction is set to mirror it.
                                        this.rootViewModel.UserAction = BraviRa.Model.Command.Action;

                                        // Required to run on same single-threaded apartment where the correct UI objects were created.
                                        BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate() {
                                            BraviRa.View.Show();
                                        }));
                                    } catch (Exception ex) {
                                        BraviRa.Log(LogLevel.Error, "Exception - Show Ui passive >> " + ex.Message);
                                    }
                                }
                            }

                            // Writes the chosen language and modules to engine variables, then
                            // converts the checkboxes into package and feature requests, all
                            // before planning.
                            SetCkLanguageFromCheckedState();
                            SetModulesFromCheckedState();
                            SaveCheckFeaturesToRequestState();

                            // Modify, or a fresh install while another version is present, starts
                            // with the Cache pass. OnDetectComplete later advances it to Uninstall
                            // and then Install.
                            if (BraviRa.Model.Command.Action == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Modify
                                || (BraviRa.Model.Command.Action == LaunchAction.Install && InstallState == InstallationState.dsInst_ReadyToInstall
                                    && BraviRa.Model.IsOtherVerIcadInstalled == true)) {

                                BraviRa.Model.ActualPlannedAction = Model.ActualLaunchAction.Cache;
                                BraviRa.Log(LogLevel.Verbose, "Set ActualPlannedAction = " + BraviRa.Model.ActualPlannedAction.ToString());
                            }

                            BraviRa.Plan(BraviRa.Model.Command.Action);
                        } else {
                            BraviRa.App.Engine.Quit(0);
                        }
                    } else {
                        // Interactive runs hand over to the page flow. The view opens either here
                        // or when the splash timer fires, whichever comes second.
                        ShowDelayedMainView();
                    }
                } else {
                    // A detect failure is only recorded here; no page is chosen on this path.
                    this.InstallState = InstallationViewModel.InstallationState.Failed;
                }
            }
        }

        /// <summary>
        /// Handles the plan begin from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnPlanBegin(object sender, PlanBeginEventArgs e) {
        }

        /// <summary>
        /// Handles the plan package begin from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e) {
            // Looked up once up front. Later blocks may each overwrite e.State, so the last
            // matching rule decides the package.
            BundlePackage bundlePackage = this.BundlePackageList.FindBundlePackage(e.PackageId);
            // Cache and Uninstall passes start every package at None and request only what that
            // pass needs. They then return before the Install-pass rules below.
            if (BraviRa.Model.ActualPlannedAction == Model.ActualLaunchAction.Cache
                || BraviRa.Model.ActualPlannedAction == Model.ActualLaunchAction.Uninstall) {

                e.State = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RequestState.None;

                if (bundlePackage != null) {
                    if (BraviRa.Model.ActualPlannedAction == Model.ActualLaunchAction.Uninstall) {
                        // The Uninstall pass removes a user-edited package that is installed
                        // (Present or Superseded) and either deselected or marked for reinstall,
                        // so the Install pass can lay it down again.
                        if (bundlePackage.IsEditRequestState == true) {
                            if (bundlePackage.State == PackageState.Present
                                || bundlePackage.State == PackageState.Superseded) {
                                if (bundlePackage.RequestedPresent == false || bundlePackage.RequestedReinstall == true) {
                                    if (BraviRa.Model.PlannedAction == LaunchAction.Install
                                        || BraviRa.Model.PlannedAction == LaunchAction.Modify) {
                                        e.State = RequestState.Absent;
                                    }
                                }
                            }
                        }
                    }

                    if (BraviRa.Model.ActualPlannedAction == Model.ActualLaunchAction.Cache) {
                        // The Cache pass only caches an absent, user-edited package that is wanted
                        // or marked for reinstall; nothing is installed during this pass.
                        if (bundlePackage.IsEditRequestState == true && bundlePackage.State == PackageState.Absent) {
                            if (bundlePackage.RequestedPresent == true
                                || bundlePackage.RequestedReinstall == true) {
                                if (BraviRa.Model.PlannedAction == LaunchAction.Install
                                    || BraviRa.Model.PlannedAction == LaunchAction.Modify) {
                                    e.State = RequestState.Cache;
                                }
                            }
                        }

                        // The prepare package is installed during the Cache pass only for a fresh
                        // Install over another installed version. In every other case it stays
                        // None here.
                        if ((e.PackageId.Contains("QuabevanPlusPrepare_package"))) {
                            e.State = (BraviRa.Model.IsOtherVerIcadInstalled == true && BraviRa.Model.PlannedAction == LaunchAction.Install)
                                ? RequestState.Present : RequestState.None;
                        }
                    }
                }

                return;
            }

            // A license-server layout keeps only the three license server packages; every other
            // package is set to None and returns early.
            if (BraviRa.Model.PlannedAction == LaunchAction.Layout) {
                if (rootViewModel.LayoutType == LayoutType.LayoutLicenseServer) {
                    if (!e.PackageId.Contains("LicenseServerCz_package")
                     && !e.PackageId.Contains("LicenseServerEn_package")
                     && !e.PackageId.Contains("LicenseServerPl_package")
                     ) {
                        e.State = RequestState.None;
                        return;
                    }
                }
            }
            

            // Outside layout, license server packages start at None. The request-state block below
            // can still change that for a user-edited entry.
            if (BraviRa.Model.PlannedAction != LaunchAction.Layout) {
                if (e.PackageId.Contains("LicenseServerCz_package")
                    || e.PackageId.Contains("LicenseServerEn_package")
                    ||e.PackageId.Contains("LicenseServerPl_package")) {
                    e.State = RequestState.None;
                }
            }

            // User edits apply only when SetPackagePresent marked the package through
            // IsEditRequestState; otherwise the engine's own request stands. For Install or
            // Modify, a wanted package gets Repair when RequestedRepair is set and Present
            // otherwise, and an unwanted one gets Absent.
            if (bundlePackage != null) {
                if (bundlePackage.IsEditRequestState == true) {
                    if (BraviRa.Model.PlannedAction == LaunchAction.Install
                        || BraviRa.Model.PlannedAction == LaunchAction.Modify) {
                        e.State = (bundlePackage.RequestedPresent == true)
                            ? (bundlePackage.RequestedRepair == true ? RequestState.Repair : RequestState.Present) : RequestState.Absent;
                    }
                }

                // During a repair, wanted packages are repaired and unwanted ones removed.
                if (bundlePackage.IsEditRequestState == true
                    && BraviRa.Model.PlannedAction == LaunchAction.Repair) {

                    e.State = (bundlePackage.RequestedPresent == true)
                        ? RequestState.Repair : RequestState.Absent;
                }
            }

            // The import package follows the checkboxes. It is Present only with Cz or Sk checked
            // plus at least one of Basic, Arch or MEP; RC alone does not count. Uninstall and
            // Repair keep the earlier decision.
            if (e.PackageId.Contains("GrVfkImportCz_package")
                && BraviRa.Model.PlannedAction != LaunchAction.Uninstall
                && BraviRa.Model.PlannedAction != LaunchAction.Repair) {
                    if (this.IsCheckedState_LangCz == true || this.IsCheckedState_LangSk == true) {
                        if (this.IsCheckedState_CkBasic == true || this.IsCheckedState_CkArch == true || this.IsCheckedState_CkMep == true) {
                            e.State = RequestState.Present;
                        } else {
                            e.State = RequestState.None;
                        }
                    } else {
                        e.State = RequestState.None;
                    }
                }
            
            // The prepare package belongs to the Cache pass only, so the Install pass never
            // requests it except during uninstall.
            if (e.PackageId.Contains("QuabevanPlusPrepare_package")
                && BraviRa.Model.PlannedAction != LaunchAction.Uninstall) {
                e.State = RequestState.None;
            }

            // One softlock package is chosen by language: En by default, Cz for Cz or Sk, and Pl
            // when Pl is checked, with Pl winning. For example, Cz and Pl both checked give
            // AbSoftlockPl_package.
            string szAbSoftlockPackageId = "AbSoftlockEn_package";
            if (this.IsCheckedState_LangCz == true || this.IsCheckedState_LangSk == true) {
                szAbSoftlockPackageId = "AbSoftlockCz_package";
            }

            if (this.IsCheckedState_LangPl == true) {
                szAbSoftlockPackageId = "AbSoftlockPl_package";
            }

            // Only the chosen softlock package is forced Present. Service pack and hotfix bundles
            // request none of them.
            if (e.PackageId.Contains(szAbSoftlockPackageId)
                && BraviRa.Model.PlannedAction != LaunchAction.Uninstall) {
                e.State = RequestState.Present;

                if (BraviRa.Model.BundleIsServicePack == true || BraviRa.Model.BundleIsHotfix == true) {
                    e.State = RequestState.None;
                }
            }

            // Runtime prerequisite packages are left untouched during a repair.
            if (BraviRa.Model.PlannedAction == LaunchAction.Repair) {
                if (e.PackageId.Contains("Netfx4Full")
                    || e.PackageId.Contains("NetFx461Full")
                    || e.PackageId.Contains("VCredist_x86_2012")
                    || e.PackageId.Contains("VCredist_x64_2012")
                    || e.PackageId.Contains("VCredist_x86")
                    || e.PackageId.Contains("VCredist_x64")) {
                    e.State = RequestState.None;
                }
            }

            // Matched case-insensitively. Because the field is cleared on the match, only packages
            // planned before it are skipped; later ones plan normally.
            if (!string.IsNullOrEmpty(szAfterForcedRestartPackage)) {
                if (e.PackageId.Equals(szAfterForcedRestartPackage, StringComparison.OrdinalIgnoreCase)) {
                    // If this is the package that we restarted for, now ask for present.
                    if (e.State == RequestState.Repair) {
                        e.State = RequestState.Present;
                    }

                    // Forget the restart because we likely just completed a restart we requested in a previous install.
                    szAfterForcedRestartPackage = null;
                } else {
                    // Otherwise we don't need to do anything for this package now since we already did it before the
                    // restart.
                    BraviRa.Log(LogLevel.Standard, "AB : Skipping package: '" + e.PackageId +
                                                      "' after restart because it was applied before the restart.");
                    e.State = RequestState.None;
                }
            }
        }

        /// <summary>
        /// Handles the runtime and other online install prereqs restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnPlanRelatedBundle(object sender, PlanRelatedBundleEventArgs e) {

            // Uninstalling a full product bundle (neither service pack nor hotfix) also removes
            // each related bundle for which GetHotfixDetectByBundleId returns an entry.
            if (!BraviRa.Model.BundleIsServicePack && !BraviRa.Model.BundleIsHotfix) {
                if (BraviRa.Model.Command.Action == LaunchAction.Uninstall
                    || rootViewModel.UserAction == LaunchAction.Uninstall) {
                    if (this.RelatedBundleManager != null) {
                        if (this.RelatedBundleManager.GetHotfixDetectByBundleId(e.BundleId) != null) {
                            e.State = RequestState.Absent;
                        }
                    }
                }
            }

            // Any bundle other than the Sk add-on also removes the detected add-on bundle on
            // uninstall, matched by the id stored in OnDetectedRelatedBundle. Both the command
            // action and the action chosen in the UI trigger this.
            if (!BraviRa.Model.BundleIsInstallAddonSk) {
                if (BraviRa.Model.Command.Action == LaunchAction.Uninstall
                    || rootViewModel.UserAction == LaunchAction.Uninstall) {
                    if (this.RelatedBundleManager != null) {
                        if (string.Equals(e.BundleId, this.RelatedBundleManager.CkAddonSk_VerAny.bundleId)) {
                            e.State = RequestState.Absent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the plan msi feature restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e) {
            // The feature state comes from RequestedState, whether set by
            // SaveCheckFeaturesToRequestState or left at the detected value. Features missing from
            // the list keep the engine's state.
            var bundlePackage = this.BundlePackageList.FindBundlePackage(e.PackageId);
            if (bundlePackage != null) {
                var msiFeature = bundlePackage.FindMsiFeature(e.FeatureId);
                if (msiFeature != null) {
                    e.State = msiFeature.RequestedState;
                }
            }

            // Any feature whose id contains UserData is set to Unknown, whatever was requested for
            // it.
            if (e.FeatureId.Contains("UserData")) {
                e.State = FeatureState.Unknown;
            }

            // ReinstallFeature in the base or RC base packages is requested Local in every case,
            // as the last rule here.
            if (this.IsContainsPackageCkBase(e.PackageId) || this.IsContainsPackageRcBase(e.PackageId)) {
                if (e.FeatureId.Contains("ReinstallFeature")) {
                    e.State = FeatureState.Local;
                }
            }
        }

        /// <summary>
        /// Handles the plan complete restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnPlanComplete(object sender, PlanCompleteEventArgs e) {
            // PreApplyState keeps the detected state so that OnApplyComplete and OnError can tell
            // whether apply changed it or a cancel restored it.
            if (Hresult.Succeeded(e.Status)) {
                this.PreApplyState = this.InstallState;
                this.InstallState = InstallationState.Applying;
                // Apply is parented to the root view's window handle.
                BraviRa.Model.Engine.Apply(rootViewModel.ViewWindowHandle);
            } else {
                this.InstallState = InstallationState.Failed;
            }
        }

        /// <summary>
        /// Handles the apply begin from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnApplyBegin(object sender, ApplyBeginEventArgs e) {
            // Writes the softlock module letters from the root view model before any package runs.
            SetVariableCkSoftlockModules();

            // Only a layout into the same folder needs the LicenseServer subfolder. An IOException
            // while creating it is ignored and apply continues.
            if (BraviRa.Model.ActualPlannedAction == Model.ActualLaunchAction.Install
                && BraviRa.Model.PlannedAction == LaunchAction.Layout && BraviRa.Model.IsLayoutToSameFolder) {
                try {
                    var spath = Path.Combine(BraviRa.Model.LayoutDirectory, "LicenseServer");

                    if (!Directory.Exists(spath))
                        Directory.CreateDirectory(spath);

                } catch (IOException) {
                }
            }

            // Disables the start button and switches to the progress page through the bootstrapper
            // dispatcher.
            if (BraviRa.IsView == true) {
                BraviRa.BootstrapperDispatcher.Invoke(new Action(() => {
                    this.rootViewModel.EnabledBtn_StartSetup = false;
                    Switcher.ActualPageName = Switcher.PageName.InstallProgressPage;
                }));
            }
        }

        /// <summary>
        /// Handles the apply complete from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e) {
            BraviRa.Log(LogLevel.Standard, "AB : OnApplyComplete Status=" + e.Status.ToString());
            BraviRa.Log(LogLevel.Standard, "AB : OnApplyComplete Restart=" + e.Restart.ToString());

            // Both flags come from the same value, so at most one of them is true.
            IsRestartRequired = e.Restart == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ApplyRestart.RestartRequired;
            IsRestartInitiated = e.Restart == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ApplyRestart.RestartInitiated;
            // Service pack, hotfix and Sk add-on bundles use the patch post-install page sequence.
            bool isInstallPatch = BraviRa.Model.BundleIsServicePack || BraviRa.Model.BundleIsHotfix || BraviRa.Model.BundleIsInstallAddonSk;

            // Only the Install pass reports results. Cache and Uninstall passes take the else
            // branch and continue the chain.
            if (BraviRa.Model.ActualPlannedAction == Model.ActualLaunchAction.Install) {
                BraviRa.Model.Result = e.Status;

                // For a license-server layout into another folder, the copied bundle file is
                // deleted after success. File errors are logged and ignored.
                if (BraviRa.Model.PlannedAction == LaunchAction.Layout
                    && rootViewModel.LayoutType == LayoutType.LayoutLicenseServer
                    && BraviRa.Model.IsLayoutToSameFolder == false) {
                    // remove modify file
                    if (Hresult.Succeeded(e.Status)) {
                        try {
                            // BundleOriginalProcessFile is resolved relative to the layout
                            // directory.
                            var spath = Path.Combine(BraviRa.Model.LayoutDirectory, BraviRa.Model.BundleOriginalProcessFile);
                            if (File.Exists(spath)) {
                                BraviRa.Log(LogLevel.Verbose, "Remove file: " + spath);
                                File.Delete(spath);
                            }
                        } catch (IOException exIo) {
                            BraviRa.Log(LogLevel.Verbose, "IOException\n" + exIo.Message);
                        } catch (Exception ex) {
                            BraviRa.Log(LogLevel.Verbose, "Exception\n" + ex.Message);
                        }
                    }
                }

                // Passive and quiet runs shut the bootstrapper dispatcher down here. Interactive
                // runs stay open, except after a successful UpdateReplace, which closes the
                // window.
                if (BraviRa.Model.Command.Display != Display.Full) {
                    BraviRa.BootstrapperDispatcher.InvokeShutdown();
                } else {
                    if (Hresult.Succeeded(e.Status) && BraviRa.Model.PlannedAction == LaunchAction.UpdateReplace) {
                        BraviRa.Log(LogLevel.Verbose, "Automatically closing the window since update successful.");
                        BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate() {
                            BraviRa.View.Close();
                        }));
                    }
                }

                if (BraviRa.IsView == true) {
                    if (BraviRa.Model.Command.Display == Display.Full) {
                        if (Hresult.Succeeded(e.Status)) {
                            // After a successful uninstall, the root view's four module checkboxes
                            // and its Sk checkbox are set to checked.
                            if (rootViewModel.UserAction == LaunchAction.Uninstall)
                            {
                                rootViewModel.IsCheckedState_CkBasic = rootViewModel.IsCheckedState_CkArch = rootViewModel.IsCheckedState_CkMep
                                    = rootViewModel.IsCheckedState_CkRc = rootViewModel.IsCheckedState_LangSk = true;
                            }

                            BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate() {
                                // An initiated restart shows the restart sequence; otherwise the
                                // patch or full post-install sequence is shown. Each is copied
                                // into a new list, so later edits leave the shared sequences
                                // unchanged.
                                if (e.Restart == ApplyRestart.RestartInitiated) {
                                    Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceRestartRequired);
                                } else {
                                    Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(
                                        (isInstallPatch == true) ? Switcher.SequenceAfterInstallPatch : Switcher.SequenceAfterInstall);
                                }

                                Switcher.ActualPageName = Switcher.GetFirstPageName();
                            }));
                        } else {
                            BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate() {
                                Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);
                                Switcher.ActualPageName = Switcher.GetFirstPageName();
                            }));
                        }
                    }
                }

                // Ensure success doesn't bubble up from child controller.
                if (this.InstallState != this.PreApplyState) {
                    // Skipped when OnError restored PreApplyState after a user cancel, so a
                    // cancelled apply becomes neither Applied nor Failed.
                    this.InstallState = Hresult.Succeeded(e.Status) ? InstallationState.Applied : InstallationState.Failed;

                    // respond to restart request.
                    if (e.Restart == ApplyRestart.RestartInitiated) {
                        // 3010 is the special return code for requesting a restart from Burn.
                        e.Result = (Result)3010;
                    }
                }

                // Specific status codes pick failure states the UI can explain. These assignments
                // run even when the block above was skipped, and they overwrite its result.
                if (!Hresult.Succeeded(e.Status)) {
                    ErrorCode = e.Status;

                    if (e.Status == -2147012867 || e.Status == -2147024894 || e.Status == -2147012894) {
                        InstallState = InstallationState.Failed_PackageDownloadUrl;
                    }

                    if (e.Status == -2146889721) {
                        InstallState = InstallationState.Failed_PackageMismatch;
                    }
                }

                // Updates the main view's texts for the user action after the state is final.
                BraviRa.MainViewModel.SetTextPropsByUserAction(BraviRa.MainViewModel.UserAction);
            } else {
                // A successful Cache or Uninstall pass triggers detect again. OnDetectComplete
                // then advances ActualPlannedAction and replans.
                if (Hresult.Succeeded(e.Status)) {
                    BraviRa.Model.Engine.Detect();
                } else {
                    // A failed intermediate pass ends the chain and goes to the fatal-error pages.
                    this.InstallState = InstallationState.Failed;
                    ErrorCode = e.Status;

                    if (e.Status == -2147024894 ) {
                        InstallState = InstallationState.Failed_PackageDownloadUrl;
                    }

                    if (e.Status == -2146889721) {
                        InstallState = InstallationState.Failed_PackageMismatch;
                    }

                    BraviRa.MainViewModel.SetTextPropsByUserAction(BraviRa.MainViewModel.UserAction);

                    BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate() {
                        Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);
                        Switcher.ActualPageName = Switcher.GetFirstPageName();
                    }));
                }
            }
        }

        /// <summary>
        /// Handles the cache acquire begin from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnCacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e) {
        }

        /// <summary>
        /// Handles the cache acquire complete from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnCacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e) {
        }

        /// <summary>
        /// Handles the execute package begin from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e) {
        }

        /// <summary>
        /// Handles the execute package complete from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e) {
        }

        /// <summary>
        /// Handles the error from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e) {
            BraviRa.Log(LogLevel.Error, "OnError - PackageId=" + e.PackageId + "; ErrorCode=" + e.ErrorCode + "; ErrorMessage=" + e.ErrorMessage);

            // The listed error codes from the three language-variant packages, and any error from
            // the two import packages, never open a message box. They are still logged, and their
            // message is stored unless the run is cancelled.
            bool isAdvanceCadError1917 = (e.ErrorCode == 1917) && (e.PackageId == "AdvanceCAD_Cz_package" || e.PackageId == "AdvanceCAD_En_package" || e.PackageId == "AdvanceCAD_Pl_package");
            bool isAdvanceCadError1316 = (e.ErrorCode == 1316) && (e.PackageId == "AdvanceCAD_Cz_package" || e.PackageId == "AdvanceCAD_En_package" || e.PackageId == "AdvanceCAD_Pl_package");
            bool isAdvanceCadError1918Or1919 = ((e.ErrorCode == 1918) || (e.ErrorCode == 1919)) && (e.PackageId == "AdvanceCAD_Cz_package" || e.PackageId == "AdvanceCAD_En_package" || e.PackageId == "AdvanceCAD_Pl_package");
            bool isVfkImportError = (e.PackageId == "GrVfkImportCz_package") || (e.PackageId == "GrVfkImportCzPatch_package");

            lock (this) { // this lock basically single-threads the errors so they show up nicely instead of "double-dog-daring"
                // assignment each other.
                if (!this.rootViewModel.Canceled) {
                    // A user cancel during apply restores the pre-apply state instead of recording
                    // an error; OnApplyComplete then leaves that state alone.
                    if (InstallationState.Applying == this.InstallState && (int)Error.UserCancelled == e.ErrorCode) {
                        this.InstallState = this.PreApplyState;
                    } else {
                        // Stored for the UI even when no message box is shown.
                        this.ErrorMessage = e.ErrorMessage;

                        #region Show message box
                        // Message boxes appear only in interactive mode and only for errors not
                        // excluded above.
                        if (Display.Full == BraviRa.Model.Command.Display && !(isAdvanceCadError1917 || isAdvanceCadError1316 || isAdvanceCadError1918Or1919 || isVfkImportError)) {
                            MessageBoxButton msgbox = MessageBoxButton.OK;
                            // The low four bits of UIHint select the button set; any value other
                            // than the four handled keeps OK.
                            switch (e.UIHint & 0xF) {
                                case (int)MessageBoxButton.OK: msgbox = MessageBoxButton.OK; break;
                                case (int)MessageBoxButton.OKCancel: msgbox = MessageBoxButton.OKCancel; break;
                                case (int)MessageBoxButton.YesNoCancel: msgbox = MessageBoxButton.YesNoCancel; break;
                                case (int)MessageBoxButton.YesNo: msgbox = MessageBoxButton.YesNo; break;
                            }

                            MessageBoxResult result = MessageBoxResult.None;

                            // Required to run on same single-threaded apartment with UI, owned by another thread
                            BraviRa.View.Dispatcher.Invoke(new Action(delegate () {
                                // Runs on the view's own dispatcher and blocks until the user
                                // answers, so result is set before the next check.
                                result = MessageBox.Show(BraviRa.View, e.ErrorMessage, BraviRa.MainViewModel.TextTitleMain, msgbox, MessageBoxImage.Error);
                            }));

                            // The answer is passed back to the engine only when the requested
                            // buttons were actually shown; otherwise e.Result is left as it was.
                            if ((e.UIHint & 0xF) == (int)msgbox) {
                                e.Result = (Result)result;
                            }
                        }
                        #endregion
                    }
                } else {
                    // Once the root view model is cancelled, every later error answers Cancel.
                    e.Result = Result.Cancel;
                }
            }
        }

        /// <summary>
        /// Handles the resolve source restart from bootstrapper Core.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void OnResolveSource(object sender, ResolveSourceEventArgs e) {
            // Burn doesn't work well when the original installation source is removed because Burn can't find the packages.
            // Burn checks some standard locations by default, but can be overridden to look elsewhere like network locations and other places.
            // Fortunately the bootstrapper can provide a valid location.
            if (!File.Exists(e.LocalSource) && !string.IsNullOrEmpty(e.DownloadSource)) {
                // Download is chosen only when the local file is missing and a download source
                // exists. A missing file with no download source still answers Ok.
                e.Result = Result.Download;
            } else {
                // If we're not downloading, we better find it locally.
                e.Result = Result.Ok;
            }
        }

        /// <summary>
        /// Display timer callback.
        /// </summary>
        /// <param name="state">The state.</param>
        private void onEndTimeSplashScreen(object state) {
            // The one-argument Timer constructor passes the timer itself as state, which lets this
            // callback dispose it after its single run.
            System.Threading.Timer endTimer = (System.Threading.Timer)state;
            endTimer.Dispose();

            // Whichever of this call and OnDetectComplete's call comes second shows the view.
            this.ShowDelayedMainView();
        }

        /// <summary>
        /// Parse command line.
        /// </summary>
        private void ParseCommandLine() {
            BraviRa.Log(LogLevel.Verbose, "AB : ParseCommandLine()");

            try {
                string szLibType = "";
                string szLibPath = "";

                string[] cmdLine = BraviRa.Model.Command.GetCommandLineArgs();
                for (int i = 0; i < cmdLine.Length; i++) {
                    BraviRa.Log(LogLevel.Verbose, "AB : ParseCommandLine()  arg = '" + cmdLine[i] + "'");

                    // Each argument is split at the first '=' only, so a value may itself contain
                    // '='. Path.Combine keeps a rooted value unchanged and places a relative one
                    // under the current directory: InstallFolder=Prog gives the current directory
                    // plus Prog, while InstallFolder=D:\Prog stays D:\Prog.
                    if (cmdLine[i].StartsWith("InstallFolder=", StringComparison.InvariantCultureIgnoreCase)) {
                        string[] splitCmdLine = cmdLine[i].Split(new char[] { '=' }, 2);
                        BraviRa.Model.InstallDirectory = Path.Combine(System.Environment.CurrentDirectory, splitCmdLine[1]);
                        BraviRa.Log(LogLevel.Verbose, "ParseCommandLine - InstallDirectory = " + BraviRa.Model.InstallDirectory);
                    }

                    // The library folder is only collected here. It is applied after the loop
                    // together with LibraryType.
                    if (cmdLine[i].StartsWith("LibraryFolder=", StringComparison.InvariantCultureIgnoreCase)) {
                        string[] splitCmdLine = cmdLine[i].Split(new char[] { '=' }, 2);
                        szLibPath = Path.Combine(System.Environment.CurrentDirectory, splitCmdLine[1]);
                        BraviRa.Log(LogLevel.Verbose, "ParseCommandLine - LibraryFolder = " + szLibPath);
                    }

                    // Each InstallModules argument resets all four modules first, so only the
                    // listed modules end up checked. For example, InstallModules=Basic;MEP checks
                    // Basic and MEP and clears Arch and RC. Separators are comma, semicolon, space
                    // and tab; names match case-insensitively, and unknown names are ignored.
                    if (cmdLine[i].StartsWith("InstallModules=", StringComparison.InvariantCultureIgnoreCase)) {
                        bool bState_CkBasic = false;
                        bool bState_CkArch = false;
                        bool bState_CkMep = false;
                        bool bState_CkRc = false;

                        string[] splitParam = cmdLine[i].Split(new char[] { '=' }, 2);
                        if (!string.IsNullOrEmpty(splitParam[1])) {
                            string[] result = splitParam[1].Split(new char[] { ',', ';', ' ', '\t' });

                            foreach (string module in result) {
                                if (module.Equals("Basic", StringComparison.InvariantCultureIgnoreCase)) {
                                    bState_CkBasic = true;
                                }

                                if (module.Equals("Arch", StringComparison.InvariantCultureIgnoreCase)) {
                                    bState_CkArch = true;
                                }

                                if (module.Equals("MEP", StringComparison.InvariantCultureIgnoreCase)) {
                                    bState_CkMep = true;
                                }

                                if (module.Equals("RC", StringComparison.InvariantCultureIgnoreCase)) {
                                    bState_CkRc = true;
                                }
                            }
                        }

                        // SZDC builds install MEP only, whatever the argument asked for.
                        if (BraviRa.Model.IsSzdcCompile == true) {
                            bState_CkRc = bState_CkArch = bState_CkBasic = false;
                            bState_CkMep = true;
                        }

                        this.IsCheckedState_CkBasic = bState_CkBasic;
                        this.IsCheckedState_CkArch = bState_CkArch;
                        this.IsCheckedState_CkMep = bState_CkMep;
                        this.IsCheckedState_CkRc = bState_CkRc;

                        if (!string.IsNullOrEmpty(splitParam[1])) {
                            BraviRa.Log(LogLevel.Verbose, "ParseCommandLine - InstallModules = " + splitParam[1]);
                        }
                    }

                    if (cmdLine[i].StartsWith("InstallLanguage=", StringComparison.InvariantCultureIgnoreCase)) {
                        string[] splitCmdLine = cmdLine[i].Split(new char[] { '=' }, 2);
                        string langUi = "";
                        string lang = "En";

                        // Sk uses the Czech UI culture, and any unknown code falls back to
                        // English. The language checkboxes are then set from the short code, not
                        // from the UI culture.
                        switch (splitCmdLine[1].ToUpper()) {
                            case "CZ":
                                langUi = "cs-CZ";
                                lang = "Cz";
                                break;

                            case "SK":
                                langUi = "cs-CZ";
                                lang = "Sk";
                                break;

                            case "PL":
                                langUi = "pl-PL";
                                lang = "Pl";
                                break;

                            default:
                                langUi = "en-US";
                                lang = "En";
                                break;
                        }

                        Switcher.UserUiLanguage = langUi;
                        this.CheckLangStateFromStrLang(lang);
                        this.CheckLangStateByOtherInstalledProduct();
                        // The library path is recomputed for the new language; the library block
                        // after the loop may replace it.
                        SetLibraryPathToDefault();

                        BraviRa.Log(LogLevel.Verbose, "ParseCommandLine - InstallLanguage = " + Switcher.UserUiLanguage);
                    }

                    if (cmdLine[i].StartsWith("LibraryType=", StringComparison.InvariantCultureIgnoreCase)) {
                        string[] splitCmdLine = cmdLine[i].Split(new char[] { '=' }, 2);

                        switch (splitCmdLine[1].ToUpper()) {
                            case "LIBLOCAL":
                                // Library types are kept as enum names in strings, the same form
                                // the block after the loop compares against and writes to
                                // Model.LibraryType.
                                szLibType = Model.LibraryTypes.LibLocal.ToString();
                                break;

                            case "LIBSHARED":
                                szLibType = Model.LibraryTypes.LibShared.ToString();
                                break;

                            case "LIBREFERENCE":
                                szLibType = Model.LibraryTypes.LibReference.ToString();
                                break;

                            default:
                                szLibType = Model.LibraryTypes.LibDefault.ToString();
                                break;
                        }

                        BraviRa.Log(LogLevel.Verbose, "ParseCommandLine - LibraryType = " + szLibType);
                    }
                }

                // An English or Polish UI culture clears MEP and RC after all arguments are read,
                // whatever InstallModules requested.
                if (Switcher.UserUiLanguage == "en-US" || Switcher.UserUiLanguage == "pl-PL") {
                    if (this.IsCheckedState_CkMep == true)
                        this.IsCheckedState_CkMep = false;

                    if (this.IsCheckedState_CkRc == true)
                        this.IsCheckedState_CkRc = false;
                }

                // A folder given without a type implies LibLocal.
                if (string.IsNullOrEmpty(szLibType) && !string.IsNullOrEmpty(szLibPath)) {
                    szLibType = Model.LibraryTypes.LibLocal.ToString();
                }

                // A custom library is used only when both a non-default type and a folder are
                // known. For example, LibraryType=LibShared without LibraryFolder falls back to
                // the default path and type.
                if (string.IsNullOrEmpty(szLibType) || szLibType == Model.LibraryTypes.LibDefault.ToString() || string.IsNullOrEmpty(szLibPath)) {
                    BraviRa.Log(LogLevel.Verbose, "ParseCommandLine - Library: LibraryType and LibraryFolder -> set default ");
                    SetLibraryPathToDefault();
                } else {
                    // The folder was already resolved against the current directory by
                    // Path.Combine, as for InstallFolder.
                    BraviRa.Model.LibraryDirectory =  szLibPath;
                    BraviRa.Model.LibraryType = szLibType;
                    BraviRa.Log(LogLevel.Verbose, "ParseCommandLine - Library: LibraryType = " + szLibType);
                    BraviRa.Log(LogLevel.Verbose, "ParseCommandLine - Library: LibraryFolder = " + szLibPath);
                }
            } catch (Exception ex) {
                // Any exception ends parsing. Values set by earlier arguments remain in place.
                BraviRa.Log(LogLevel.Error, "Exception - ParseCommandLine >> " + ex.Message);
            }
        }

        /// <summary>
        /// Run time splash screen.
        /// </summary>
        public void StartTimeSplashScreen() {
            // Arms the handshake: the first of the timer callback and OnDetectComplete's
            // ShowDelayedMainView call only sets the flag, and the second shows the view.
            this.isDetectCompleteOrDelayed = false;

            System.Threading.Timer timer = new System.Threading.Timer(new System.Threading.TimerCallback(onEndTimeSplashScreen));
            // Due after timeSplashScreen ms. A period of 0 makes the callback run only once.
            timer.Change(InstallDefine.timeSplashScreen, 0);
        }

        /// <summary>
        /// Main logic for accurate detection of running products.
        /// </summary>
        public void SetInstallStateFromDetectBundles() {
            // The checks run in order and the first hit returns, so a running icad process
            // outranks an unsupported system.
            BraviRa.Log(LogLevel.Verbose, "AB : SetInstallStateFromDetectBundles()... ");

            if ((this.IsIcadRun()) == true) {
                InstallState = InstallationState.Failed_RunningIcad;
                return;
            }

            // An unsupported system is a hard stop, checked only after the running-process check.
            if (BraviRa.Model.IsSupportedSystem == false) {
                InstallState = InstallationState.Failed_UnsupportedSystem;
                return;
            }

            // The unsupported-language-pack check applies only when OnDetectBegin found the bundle
            // absent.
            if (BraviRa.Model.IsUnsupportedLangPackInstalled == true
                && InstallState == InstallationState.DetectedAbsent) {
                InstallState = InstallationState.Failed_UnsupportedLangPackInstalled;
                return;
            }

            // Layout commands plan at once and keep the InstallState set by OnDetectBegin.
            if (BraviRa.Model.Command.Action == LaunchAction.Layout) {
                BraviRa.PlanLayout(LayoutType.LayoutFull);
                return;
            }

            if (RelatedBundleManager != null) {
                // Without a manager, the generic state from OnDetectBegin stays in place.
                InstallState = RelatedBundleManager.GetInstallStateFromDetectBundles();
            }

            // Versions are compared only for a fresh install while the other package is installed.
            // Both strings must parse as System.Version. Comparison is component-wise, so 1.2 and
            // 1.2.0 count as different, because the missing build part of 1.2 is -1.
            if ((BraviRa.Model.CkAdvanceCadInstalled == true) && (this.InstallState == InstallationState.dsInst_ReadyToInstall)) {
                Version ACad = new Version(BraviRa.Model.CkAdvanceCadVersion);
                Version ACadInstalled = new Version(BraviRa.Model.CkAdvanceCadVersionInstalled);

                if (ACad != ACadInstalled) {
                    BraviRa.Log(LogLevel.Verbose, "SetInstallStateFromDetectBundles - AdvanceCAD version: " + BraviRa.Model.CkAdvanceCadVersion);
                    BraviRa.Log(LogLevel.Verbose, "SetInstallStateFromDetectBundles - installed AdvanceCAD version: " + BraviRa.Model.CkAdvanceCadVersionInstalled);
                    BraviRa.Log(LogLevel.Error, "SetInstallStateFromDetectBundles - Another version of AdvanceCAD is already installed!");

                    // The flag makes OnDetectComplete start the Cache pass and makes
                    // SaveCheckFeaturesToRequestState call SetReinstallPackageAdvanceCAD.
                    // InstallState stays dsInst_ReadyToInstall.
                    BraviRa.Model.IsOtherVerIcadInstalled = true;
                }
            }
        }

        /// <summary>
        /// Show MainView.
        /// </summary>
        public void ShowDelayedMainView() {
            // The lock serialises the timer callback and the detect-complete call around the flag
            // check.
            lock (this) {
                if (this.isDetectCompleteOrDelayed == true) {
                    try {
                        BraviRa.Model.Engine.CloseSplashScreen();

                        if (BraviRa.View != null) {
                            if (BraviRa.Model.Command.Display == Display.Full
                                || BraviRa.Model.Command.Display == Display.Passive) {
                                BraviRa.Log(LogLevel.Verbose, "Show a UI BraviRa.");

                                // Required to run on same single-threaded apartment where the correct UI objects were created.
                                BraviRa.BootstrapperDispatcher.Invoke(new Action(delegate () {
                                    // The view is shown first, then switched to the first page of
                                    // the chosen sequence.
                                    BraviRa.View.Show();

                                    // Pushes the checkbox states to the controls before the pages
                                    // are chosen.
                                    this.rootViewModel.FeatureCheckedStateToUi();

                                    // Maps the detected state to UserAction and a page sequence.
                                    // Each sequence is copied into a new list, so the edit after
                                    // the switch changes only this copy.
                                    switch (this.InstallState) {

                                        // These three failure states share the plain install
                                        // sequence.
                                        case InstallationViewModel.InstallationState.Failed_UnsupportedSystem:
                                        case InstallationViewModel.InstallationState.Failed_UnsupportedLangPackInstalled:
                                        case InstallationViewModel.InstallationState.Failed_OtherVerIcadInstalled:

                                        case InstallationViewModel.InstallationState.dsInst_ReadyToInstall:
                                        case InstallationViewModel.InstallationState.dsInst_DetectOlderVersion:
                                        case InstallationViewModel.InstallationState.dsInst_DetectNewerVersion:
                                        case InstallationViewModel.InstallationState.dsInst_DetectNewerHotfixVersion:
                                        case InstallationViewModel.InstallationState.dsInst_DetectActualHotfixVersion:
                                            // UserAction becomes Install; SZDC bundles use their
                                            // own install sequence.
                                            rootViewModel.UserAction = LaunchAction.Install;

                                            // sequence of pages
                                            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(
                                                (BraviRa.Model.BundleIsInstallSZDC == true) ? Switcher.SequenceInstallSZDC : Switcher.SequenceInstall);

                                            // first page
                                            Switcher.ActualPageName = Switcher.GetFirstPageName();
                                            break;

                                        // An update uses its own sequence and marks InstallType as
                                        // Update.
                                        case InstallationViewModel.InstallationState.dsInst_ReadyToUpdate:
                                            rootViewModel.UserAction = LaunchAction.Install;
                                            rootViewModel.InstallType = InstallType.Update;

                                            // sequence of pages
                                            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceUpdate);

                                            // first page
                                            Switcher.ActualPageName = Switcher.GetFirstPageName();
                                            break;

                                        // A hotfix that is ready gets the install action with the
                                        // hotfix upgrade sequence.
                                        case InstallationViewModel.InstallationState.dsHotfix_ReadyToInstall:
                                            rootViewModel.UserAction = LaunchAction.Install;

                                            // sequence of pages
                                            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceUpgradeHotfix);

                                            // first page
                                            Switcher.ActualPageName = Switcher.GetFirstPageName();
                                            break;

                                        // For an installed product, an Uninstall command opens the
                                        // uninstall sequence at its verify page. Repair, Modify
                                        // and any other command open maintenance with UserAction
                                        // left Unknown.
                                        case InstallationViewModel.InstallationState.dsInst_DetectedPresent:
                                        case InstallationViewModel.InstallationState.dsInstAddonSk_DetectedPresent:
                                            var command = BraviRa.Model.Command;

                                            switch (command.Action) {
                                                case LaunchAction.Uninstall:
                                                    rootViewModel.UserAction = LaunchAction.Uninstall;

                                                    // sequence of pages
                                                    Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceUninstall);

                                                    // first page
                                                    Switcher.ActualPageName = Switcher.PageName.InstallVerifyReadyPage;
                                                    break;

                                                case LaunchAction.Repair:
                                                case LaunchAction.Modify:
                                                    rootViewModel.UserAction = LaunchAction.Unknown;

                                                    // sequence of pages
                                                    Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceMaintenance);

                                                    // first page
                                                    Switcher.ActualPageName = Switcher.GetFirstPageName();
                                                    break;

                                                default:
                                                    rootViewModel.UserAction = LaunchAction.Unknown;

                                                    // sequence of pages
                                                    Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceMaintenance);

                                                    // first page
                                                    Switcher.ActualPageName = Switcher.GetFirstPageName();
                                                    break;
                                            }
                                            break;

                                        // Failures, and hotfix or add-on states with nothing to
                                        // install, show the fatal-error pages.
                                        case InstallationViewModel.InstallationState.Failed:
                                        case InstallationViewModel.InstallationState.Failed_RunningIcad:
                                        case InstallationViewModel.InstallationState.dsHotfix_Uninstall:
                                        case InstallationViewModel.InstallationState.dsHotfix_DetectedPresent:
                                        case InstallationViewModel.InstallationState.dsHotfix_NoDetectedBaseVersion:
                                        case InstallationViewModel.InstallationState.dsHotfix_DetectedActualBaseVersion:
                                        case InstallationViewModel.InstallationState.dsHotfix_DetectedNewerBaseVersion:
                                        case InstallationViewModel.InstallationState.dsHotfix_DetectedNewerHotfixVersion:

                                        case InstallationViewModel.InstallationState.dsInstAddonSk_DetectAnyVersion:
                                        case InstallationViewModel.InstallationState.dsInstAddonSk_NoDetectedLangPackCz:
                                        case InstallationViewModel.InstallationState.dsInstAddonSk_NoDetectedValidCkVersion:
                                            rootViewModel.UserAction = LaunchAction.Unknown;

                                            // sequence of pages
                                            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);

                                            // first page
                                            Switcher.ActualPageName = Switcher.GetFirstPageName();
                                            break;

                                        // An Sk add-on that is ready gets the install action with
                                        // its own sequence.
                                        case InstallationViewModel.InstallationState.dsInstAddonSk_ReadyToInstall:
                                            rootViewModel.UserAction = LaunchAction.Install;

                                            // sequence of pages
                                            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceInstallAddonSk);

                                            // first page
                                            Switcher.ActualPageName = Switcher.GetFirstPageName();
                                            break;

                                        // Unlisted states, such as Initializing or Applied, show
                                        // the fatal-error pages plus a message box naming the
                                        // state.
                                        default:
                                            rootViewModel.UserAction = LaunchAction.Unknown;

                                            // sequence of pages
                                            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);

                                            // first page
                                            Switcher.ActualPageName = Switcher.GetFirstPageName();

                                            MessageBox.Show("ShowDelayedMainView - " + InstallState.ToString());
                                            break;
                                    }

                                    // With a known base directory, the install-directory page is
                                    // replaced in place by the library page. Sequences without
                                    // that page are left as they are.
                                    if (!string.IsNullOrEmpty(BraviRa.Model.CkProductInstallDirectoryBase)) {
                                        int idx = Switcher.ActualSequenceOfPages.IndexOf(Switcher.PageName.InstallDirPage);
                                        if (idx >= 0) {
                                            Switcher.ActualSequenceOfPages.RemoveAt(idx);
                                            Switcher.ActualSequenceOfPages.Insert(idx, Switcher.PageName.InstallLibraryPage);
                                        }
                                    }
                                }));
                            }
                        }
                    } catch (Exception ex) {
                        // Exceptions are only logged here.
                        BraviRa.Log(LogLevel.Error, "Exception - ShowMainView >> " + ex.Message);
                    }
                } else {
                    // First call: only arm the flag.
                    this.isDetectCompleteOrDelayed = true;
                }
            }
        }

        /// <summary>
        /// Determines whether package is exist.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <returns></returns>
        public bool IsPackageExist(string packageId) {
            // True when detect reported the package or one of its features, whatever its state.
            return this.BundlePackageList.FindBundlePackage(packageId) != null;
        }

        /// <summary>
        /// Determines whether package is present.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <returns></returns>
        public bool IsPackagePresent(string packageId) {
            BundlePackage bundlePackage = this.BundlePackageList.FindBundlePackage(packageId);
            if (bundlePackage == null)
                return false;

            // Superseded counts as installed, as in every presence check in this class.
            return (bundlePackage.State == PackageState.Present
                    || bundlePackage.State == PackageState.Superseded);
        }

        /// <summary>
        /// Determines whether feature is present.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <param name="featureId">The feature id.</param>
        /// <returns></returns>
        public bool IsFeaturePresent(string packageId, string featureId) {
            BundlePackage bundlePackage = this.BundlePackageList.FindBundlePackage(packageId);
            if (bundlePackage == null)
                return false;

            if (bundlePackage.State == PackageState.Present
                    || bundlePackage.State == PackageState.Superseded) {

                var bundleFeature = bundlePackage.FindMsiFeature(featureId);
                if (bundleFeature == null)
                    return false;

                // Only Local counts as present; any other feature state reads as not present.
                return (bundleFeature.State == FeatureState.Local);
            }

            return false;
        }

        /// <summary>
        /// Determines whether feature with requested state is present.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <param name="featureId">The feature id.</param>
        /// <returns></returns>
        public bool IsFeatureRequestedPresent(string packageId, string featureId) {
            BundlePackage bundlePackage = this.BundlePackageList.FindBundlePackage(packageId);
            if (bundlePackage == null)
                return false;

            if (bundlePackage.State == PackageState.Present
                    || bundlePackage.State == PackageState.Superseded) {

                var bundleFeature = bundlePackage.FindMsiFeature(featureId);
                if (bundleFeature == null)
                    return false;

                // Same as IsFeaturePresent, but reads the user's requested state; the package
                // itself must still be installed.
                return (bundleFeature.RequestedState == FeatureState.Local);
            }

            return false;
        }

        /// <summary>
        /// Determines whether feature is present in package CAD+ Base.
        /// </summary>
        /// <param name="featureId">The feature id.</param>
        /// <returns></returns>
        public bool IsFeaturePresentInPackageCkBase(string featureId) {
            // True if any of the three language variants has the feature installed locally.
            return this.IsFeaturePresent("BraviRaseCz_package", featureId)
                || this.IsFeaturePresent("BraviRaseEn_package", featureId)
                || this.IsFeaturePresent("BraviRasePl_package", featureId);
        }

        /// <summary>
        /// Determines whether feature is present in package CAD+ RC Base.
        /// </summary>
        /// <param name="featureId">The feature id.</param>
        /// <returns></returns>
        public bool IsFeaturePresentInPackageRcBase(string featureId) {
            // Same check against the three RC base packages.
            return this.IsFeaturePresent("QuabevanPlusRcBaseCz_package", featureId)
                || this.IsFeaturePresent("QuabevanPlusRcBaseEn_package", featureId)
                || this.IsFeaturePresent("QuabevanPlusRcBasePl_package", featureId);
        }

        /// <summary>
        /// Determines whether feature is present in package CAD+ Base.
        /// </summary>
        /// <param name="featureId">The feature id.</param>
        /// <returns></returns>
        public bool IsFeatureRequestedPresentInPackageCkBase(string featureId) {
            // Requested-state variant of the check over the three base packages.
            return this.IsFeatureRequestedPresent("BraviRaseCz_package", featureId)
                || this.IsFeatureRequestedPresent("BraviRaseEn_package", featureId)
                || this.IsFeatureRequestedPresent("BraviRasePl_package", featureId);
        }

        /// <summary>
        /// Determines whether package contains string 'BraviRase'. Dependency of LangPack.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <returns></returns>
        public bool IsContainsPackageCkBase(string packageId) {
            // "QuabevanPlusRcBase…" ids do not contain "BraviRase…", so RC base packages never
            // match here.
            return packageId.Contains("BraviRaseCz_package")
                || packageId.Contains("BraviRaseEn_package")
                || packageId.Contains("BraviRasePl_package");
        }

        /// <summary>
        /// Determines whether package contains string 'QuabevanPlusRcBase'. Dependency of LangPack.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <returns></returns>
        public bool IsContainsPackageRcBase(string packageId) {
            return packageId.Contains("QuabevanPlusRcBaseCz_package")
                || packageId.Contains("QuabevanPlusRcBaseEn_package")
                || packageId.Contains("QuabevanPlusRcBasePl_package");
        }

        /// <summary>
        /// Sets the package present.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <param name="isPresent">if set to <c>true</c> Package is present.</param>
        public void SetPackagePresent(string packageId, bool isPresent) {
            BundlePackage bundlePackage = this.BundlePackageList.FindBundlePackage(packageId);
            if (bundlePackage != null) {
                // IsEditRequestState tells OnPlanPackageBegin to replace the engine's request with
                // this choice. Packages not found by detect are ignored.
                bundlePackage.RequestedPresent = isPresent;
                bundlePackage.IsEditRequestState = true;
            }
        }

        /// <summary>
        /// Sets the feature present.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <param name="featureId">The feature id.</param>
        /// <param name="isPresent">if set to <c>true</c> Package is present.</param>
        public void SetFeaturePresent(string packageId, string featureId, bool isPresent) {
            BundlePackage bundlePackage = this.BundlePackageList.FindBundlePackage(packageId);
            if (bundlePackage != null) {
                MsiFeature msiFeature = bundlePackage.FindMsiFeature(featureId);
                if (msiFeature != null) {
                    // RequestedState is copied into the plan by OnPlanMsiFeature. A missing
                    // package or feature is ignored.
                    msiFeature.RequestedState = isPresent ? FeatureState.Local : FeatureState.Absent;
                }
            }
        }

        /// <summary>
        /// Sets the feature present all package.
        /// </summary>
        /// <param name="featureId">The feature id.</param>
        public void SetFeaturePresentAllPackages(string featureId, bool isPresent) {
            // Packages that lack the feature are skipped inside SetFeaturePresent.
            foreach (BundlePackage bundlePackage in this.BundlePackageList) {
                SetFeaturePresent(bundlePackage.PackageId, featureId, isPresent);
            }
        }

        /// <summary>
        /// Sets the reinstall QuabevanBase package.
        /// </summary>
        public void SetReinstallPackageCkBase() {
            // Marks each installed base package for reinstall. OnPlanPackageBegin removes it
            // during the Uninstall pass when it is also user-edited, and the Install pass requests
            // it Present again if it is still wanted.
            var CkBase_Cz = BundlePackageList.FindBundlePackage("BraviRaseCz_package");
            var CkBase_En = BundlePackageList.FindBundlePackage("BraviRaseEn_package");
            var CkBase_Pl = BundlePackageList.FindBundlePackage("BraviRasePl_package");

            if (CkBase_Cz != null) {
                if (CkBase_Cz.State == PackageState.Present || CkBase_Cz.State == PackageState.Superseded) {
                    CkBase_Cz.RequestedReinstall = true;
                }
            }

            if (CkBase_En != null) {
                if (CkBase_En.State == PackageState.Present || CkBase_En.State == PackageState.Superseded) {
                    CkBase_En.RequestedReinstall = true;
                }
            }

            if (CkBase_Pl != null) {
                if (CkBase_Pl.State == PackageState.Present || CkBase_Pl.State == PackageState.Superseded) {
                    CkBase_Pl.RequestedReinstall = true;
                }
            }
        }

        /// <summary>
        /// Sets the reinstall LangPack package lower version.
        /// </summary>
        public void SetReinstallPackageCkLang() {
            // Same reinstall marking as for the base packages, applied to the four language
            // packages.
            var CkLang_Cz = BundlePackageList.FindBundlePackage("QuabevanPlusLangCz_package");
            var CkLang_En = BundlePackageList.FindBundlePackage("QuabevanPlusLangEn_package");
            var CkLang_Pl = BundlePackageList.FindBundlePackage("QuabevanPlusLangPl_package");
            var CkLang_Sk = BundlePackageList.FindBundlePackage("QuabevanPlusLangSk_package");

            if (CkLang_Cz != null) {
                if (CkLang_Cz.State == PackageState.Present || CkLang_Cz.State == PackageState.Superseded) {
                    CkLang_Cz.RequestedReinstall = true;
                }
            }

            if (CkLang_En != null) {
                if (CkLang_En.State == PackageState.Present || CkLang_En.State == PackageState.Superseded) {
                    CkLang_En.RequestedReinstall = true;
                }
            }

            if (CkLang_Pl != null) {
                if (CkLang_Pl.State == PackageState.Present || CkLang_Pl.State == PackageState.Superseded) {
                    CkLang_Pl.RequestedReinstall = true;
                }
            }

            if (CkLang_Sk != null) {
                if (CkLang_Sk.State == PackageState.Present || CkLang_Sk.State == PackageState.Superseded) {
                    CkLang_Sk.RequestedReinstall = true;
                }
            }
        }

        /// <summary>
        /// Sets the reinstall package AdvanceCAD.
        /// </summary>
        public void SetReinstallPackageAdvanceCAD() {
            BraviRa.Log(LogLevel.Verbose, "AB : SetReinstallPackageAdvanceCAD()");

            var ACad_Cz = BundlePackageList.FindBundlePackage("AdvanceCAD_Cz_package");
            var ACad_En = BundlePackageList.FindBundlePackage("AdvanceCAD_En_package");
            var ACad_Pl = BundlePackageList.FindBundlePackage("AdvanceCAD_Pl_package");

            // Unlike the other reinstall helpers, this one also requires the package to be wanted,
            // so a deselected package is simply removed.
            if (ACad_Cz != null) {
                if (ACad_Cz.State == PackageState.Present || ACad_Cz.State == PackageState.Superseded) {
                    if (ACad_Cz.RequestedPresent == true) {
                        ACad_Cz.RequestedReinstall = true;
                    }
                }
            }

            if (ACad_En != null) {
                if (ACad_En.State == PackageState.Present || ACad_En.State == PackageState.Superseded) {
                    if (ACad_En.RequestedPresent == true) {
                        ACad_En.RequestedReinstall = true;
                    }
                }
            }

            if (ACad_Pl != null) {
                if (ACad_Pl.State == PackageState.Present || ACad_Pl.State == PackageState.Superseded) {
                    if (ACad_Pl.RequestedPresent == true) {
                        ACad_Pl.RequestedReinstall = true;
                    }
                }
            }
        }

        /// <summary>
        /// Checkbox states for the four modules and four languages. Several methods here set them
        /// from defaults, arguments, saved variables or detected packages, and
        /// SaveCheckFeaturesToRequestState turns them into requests.
        /// </summary>
        public bool IsCheckedState_CkBasic { get; set; }

        public bool IsCheckedState_CkArch { get; set; }

        public bool IsCheckedState_CkMep { get; set; }

        public bool IsCheckedState_CkRc { get; set; }

        public bool IsCheckedState_LangCz { get; set; }

        public bool IsCheckedState_LangEn { get; set; }

        public bool IsCheckedState_LangPl { get; set; }

        public bool IsCheckedState_LangSk { get; set; }

        /// <summary>
        /// Check default state all features.
        /// </summary>
        public void CheckDefaultStateFeatures() {
            this.IsCheckedState_CkBasic = false;
            this.IsCheckedState_CkArch = false;
            this.IsCheckedState_CkMep = false;
            this.IsCheckedState_CkRc = false;

            // The language follows the UI culture; an empty culture leaves the language flags
            // unchanged.
            CheckLangStateFromStrLangUi(Switcher.UserUiLanguage);
        }

        /// <summary>
        /// Check all state features.
        /// </summary>
        public void CheckAllStateFeatures() {
            this.IsCheckedState_CkBasic = true;
            this.IsCheckedState_CkArch = true;
            this.IsCheckedState_CkMep = true;
            this.IsCheckedState_CkRc = true;

            CheckLangStateFromStrLangUi(Switcher.UserUiLanguage);
        }

        /// <summary>
        /// Check modules state from string modules.
        /// </summary>
        /// <param name="strModules">
        /// string .
        /// </param>
        public void CheckModulesStateFromStrModules(string strModules) {
            // All four modules are cleared first, so null or empty input leaves nothing checked.
            // For example, Basic,,MEP, checks Basic and MEP, because empty pieces match no name.
            this.IsCheckedState_CkBasic = false;
            this.IsCheckedState_CkArch = false;
            this.IsCheckedState_CkMep = false;
            this.IsCheckedState_CkRc = false;

            if (!string.IsNullOrEmpty(strModules)) {
                string[] result = strModules.Split(new char[] { ',', ';', ' ', '\t' });
                foreach (string module in result) {
                    if (module.Equals("Basic", StringComparison.InvariantCultureIgnoreCase)) {
                        this.IsCheckedState_CkBasic = true;
                    }

                    if (module.Equals("Arch", StringComparison.InvariantCultureIgnoreCase)) {
                        this.IsCheckedState_CkArch = true;
                    }

                    if (module.Equals("MEP", StringComparison.InvariantCultureIgnoreCase)) {
                        this.IsCheckedState_CkMep = true;
                    }

                    if (module.Equals("RC", StringComparison.InvariantCultureIgnoreCase)) {
                        this.IsCheckedState_CkRc = true;
                    }
                }
            }
        }

        /// <summary>
        /// Set string modules from checked state.
        /// </summary>
        public void SetModulesFromCheckedState() {
            // Builds a comma-separated string starting from empty, appending a comma after each
            // step once the string is non-empty. Basic and MEP checked give Basic,,MEP, and
            // nothing checked gives an empty string; CheckModulesStateFromStrModules reads either
            // form back to the same flags.
            string strModules = "";

            if (!string.IsNullOrEmpty(strModules)) {
                strModules += ",";
            }

            if (this.IsCheckedState_CkBasic == true) {
                strModules += "Basic";
            }

            if (!string.IsNullOrEmpty(strModules)) {
                strModules += ",";
            }

            if (this.IsCheckedState_CkArch == true) {
                strModules += "Arch";
            }

            if (!string.IsNullOrEmpty(strModules)) {
                strModules += ",";
            }

            if (this.IsCheckedState_CkMep == true) {
                strModules += "MEP";
            }

            if (!string.IsNullOrEmpty(strModules)) {
                strModules += ",";
            }

            if (this.IsCheckedState_CkRc == true) {
                strModules += "RC";
            }

            BraviRa.Model.CkModules = strModules;
        }

        /// <summary>
        /// Check language state from string language UI.
        /// </summary>
        /// <param name="strLangUi">
        /// string .
        /// </param>
        public void CheckLangStateFromStrLangUi(string strLangUi) {
            // Null or empty input changes nothing.
            if (!string.IsNullOrEmpty(strLangUi)) {
                this.IsCheckedState_LangCz = false;
                this.IsCheckedState_LangEn = false;
                this.IsCheckedState_LangPl = false;
                this.IsCheckedState_LangSk = false;

                // Matches are exact and case-sensitive. Slovak is recognised only as the
                // lower-case sk-sk, and any unmatched culture falls back to English.
                if (strLangUi.Equals("cs-CZ")) {
                    this.IsCheckedState_LangCz = true;
                }

                if (strLangUi.Equals("en-US")) {
                    this.IsCheckedState_LangEn = true;
                }

                if (strLangUi.Equals("pl-PL")) {
                    this.IsCheckedState_LangPl = true;
                }

                if (strLangUi.Equals("sk-sk")) {
                    this.IsCheckedState_LangSk = true;
                }

                if (IsCheckedState_LangCz == false
                    && IsCheckedState_LangEn == false
                    && IsCheckedState_LangPl == false
                    && IsCheckedState_LangSk == false) {
                    this.IsCheckedState_LangEn = true;
                }
            }
        }

        /// <summary>
        /// Maps Cz, Sk and Pl exactly (case-sensitive); anything else, including null, checks En.
        /// Exactly one language ends up checked.
        /// </summary>
        public void CheckLangStateFromStrLang(string strLang) {
            this.IsCheckedState_LangCz = false;
            this.IsCheckedState_LangEn = false;
            this.IsCheckedState_LangPl = false;
            this.IsCheckedState_LangSk = false;

            switch (strLang) {
                case "Cz":
                    this.IsCheckedState_LangCz = true;
                    break;

                case "Sk":
                    this.IsCheckedState_LangSk = true;
                    break;

                case "Pl":
                    this.IsCheckedState_LangPl = true;
                    break;

                default:
                    this.IsCheckedState_LangEn = true;
                    break;
            }

            if (IsCheckedState_LangCz == false
                && IsCheckedState_LangEn == false
                && IsCheckedState_LangPl == false
                && IsCheckedState_LangSk == false) {
                this.IsCheckedState_LangEn = true;
            }
        }

        public void CheckLangStateByOtherInstalledProduct() {
        }

        /// <summary>
        /// Check installed state features.
        /// </summary>
        public void CheckInstalledStateFeatures() {
            // Modules are checked from features installed locally in any language variant of the
            // base packages, and RC from the RC base packages.
            this.IsCheckedState_CkBasic = this.IsFeaturePresentInPackageCkBase("QuabevanBasicFeature");
            this.IsCheckedState_CkArch = this.IsFeaturePresentInPackageCkBase("QuabevanArchFeature");
            this.IsCheckedState_CkMep = this.IsFeaturePresentInPackageCkBase("QuabevanMepFeature");
            this.IsCheckedState_CkRc = this.IsFeaturePresentInPackageRcBase("QuabevanRcFeature");
            
            // A language counts as installed if either its main or its RC language package is
            // present.
            this.IsCheckedState_LangCz = IsPackagePresent("QuabevanPlusLangCz_package") || IsPackagePresent("QuabevanPlusRcLangCz_package");
            this.IsCheckedState_LangEn = IsPackagePresent("QuabevanPlusLangEn_package") || IsPackagePresent("QuabevanPlusRcLangEn_package");
            this.IsCheckedState_LangPl = IsPackagePresent("QuabevanPlusLangPl_package") || IsPackagePresent("QuabevanPlusRcLangPl_package");
            this.IsCheckedState_LangSk = IsPackagePresent("QuabevanPlusLangSk_package") || IsPackagePresent("QuabevanPlusRcLangSk_package");

            // For service packs and hotfixes, the language flags come from version variables
            // instead: a language is checked when either of its two previous-version values is
            // empty.
            if (BraviRa.Model.BundleIsServicePack || BraviRa.Model.BundleIsHotfix) {
                // if LangPackCz version = "" than set checkbox present
                this.IsCheckedState_LangCz = string.IsNullOrEmpty(BraviRa.Model.CkLangPackCzVersionPreviousVer)
                    || string.IsNullOrEmpty(BraviRa.Model.RcLangPackCzVersionPreviousVer);

                // if LangPackEn version = "" than set checkbox present
                this.IsCheckedState_LangEn = string.IsNullOrEmpty(BraviRa.Model.CkLangPackEnVersionPreviousVer)
                    || string.IsNullOrEmpty(BraviRa.Model.RcLangPackEnVersionPreviousVer);

                // if LangPackPl version = "" than set checkbox present
                this.IsCheckedState_LangPl = string.IsNullOrEmpty(BraviRa.Model.CkLangPackPlVersionPreviousVer)
                    || string.IsNullOrEmpty(BraviRa.Model.RcLangPackPlVersionPreviousVer);

                // if LangPackSk version = "" than set checkbox present
                this.IsCheckedState_LangSk = string.IsNullOrEmpty(BraviRa.Model.CkLangPackSkVersionPreviousVer)
                    || string.IsNullOrEmpty(BraviRa.Model.RcLangPackSkVersionPreviousVer);
            }

            // Writes CkLanguageUi from the final flags.
            SetCkLanguageUiFromCheckedState();
        }

        /// <summary>
        /// Save check features to RequestState.
        /// </summary>
        public void SaveCheckFeaturesToRequestState() {
            // Works on copies, so the language rules below shape the package requests without
            // changing the visible checkboxes.
            bool bState_LangCz = this.IsCheckedState_LangCz;
            bool bState_LangEn = this.IsCheckedState_LangEn;
            bool bState_LangPl = this.IsCheckedState_LangPl;
            bool bState_LangSk = this.IsCheckedState_LangSk;

            // Base packages are needed for any of Basic, Arch or MEP, database packages only for
            // MEP, and RC has its own packages.
            bool bState_CkBase = this.IsCheckedState_CkBasic || this.IsCheckedState_CkArch || this.IsCheckedState_CkMep;
            bool bState_Db = this.IsCheckedState_CkMep;
            bool bState_CkRc = this.IsCheckedState_CkRc;
            bool bState_CkAny = bState_CkBase || bState_CkRc;

            // Reduces the languages to one, except that Cz and Sk may stay together. Cz drops En
            // and Pl, then En drops the rest, then Pl drops the rest, and Sk adds Cz. For example,
            // Cz+En gives Cz, En+Sk gives En, Pl+Sk gives Pl, and Sk alone gives Sk+Cz.
            if ((bState_LangCz == true) && (bState_LangEn == true || bState_LangPl == true)) {
                bState_LangPl = bState_LangEn = false;
            }

            if ((bState_LangEn == true) && (bState_LangCz == true || bState_LangSk == true || bState_LangPl == true)) {
                bState_LangSk = bState_LangPl = bState_LangCz = false;
            }

            if ((bState_LangPl == true) && (bState_LangCz == true || bState_LangSk == true || bState_LangEn == true)) {
                bState_LangSk = bState_LangEn = bState_LangCz = false;
            }

            if ((bState_LangSk == true) && (bState_LangCz == false)) {
                bState_LangCz = true;
            }

            // Features follow the raw checkboxes in every package that has them.
            SetFeaturePresentAllPackages("QuabevanBasicFeature", this.IsCheckedState_CkBasic);
            SetFeaturePresentAllPackages("QuabevanArchFeature", this.IsCheckedState_CkArch);
            SetFeaturePresentAllPackages("QuabevanMepFeature", this.IsCheckedState_CkMep);
            SetFeaturePresentAllPackages("QuabevanRcFeature", this.IsCheckedState_CkRc);

            // AdvanceCAD packages are needed for any module. Sk has no base, RC or softlock
            // package of its own and relies on the Cz ones that the Sk rule above turned on.
            SetPackagePresent("AdvanceCAD_Cz_package", bState_LangCz && bState_CkAny);            
            SetPackagePresent("AdvanceCAD_En_package", bState_LangEn && bState_CkAny);
            SetPackagePresent("AdvanceCAD_Pl_package", bState_LangPl && bState_CkAny);

            SetPackagePresent("BraviRaseCz_package", bState_LangCz && bState_CkBase);
            SetPackagePresent("BraviRaseEn_package", bState_LangEn && bState_CkBase);
            SetPackagePresent("BraviRasePl_package", bState_LangPl && bState_CkBase);
            SetPackagePresent("QuabevanPlusLangCz_package", bState_LangCz && bState_CkBase);
            SetPackagePresent("QuabevanPlusLangSk_package", bState_LangSk && bState_CkBase);
            SetPackagePresent("QuabevanPlusLangEn_package", bState_LangEn && bState_CkBase);
            SetPackagePresent("QuabevanPlusLangPl_package", bState_LangPl && bState_CkBase);
            SetPackagePresent("QuabevanPlusDbCz_package", bState_LangCz && bState_Db);
            SetPackagePresent("QuabevanPlusDbSk_package", bState_LangSk && bState_Db);
            SetPackagePresent("QuabevanPlusDbEn_package", bState_LangEn && bState_Db);
            SetPackagePresent("QuabevanPlusDbPl_package", bState_LangPl && bState_Db);

            SetPackagePresent("QuabevanPlusRcBaseCz_package", bState_LangCz && bState_CkRc);
            SetPackagePresent("QuabevanPlusRcBaseEn_package", bState_LangEn && bState_CkRc);
            SetPackagePresent("QuabevanPlusRcBasePl_package", bState_LangPl && bState_CkRc);
            SetPackagePresent("QuabevanPlusRcLangCz_package", bState_LangCz && bState_CkRc);
            SetPackagePresent("QuabevanPlusRcLangEn_package", bState_LangEn && bState_CkRc);
            SetPackagePresent("QuabevanPlusRcLangPl_package", bState_LangPl && bState_CkRc);

            SetPackagePresent("AbSoftlockCz_package", bState_LangCz);
            SetPackagePresent("AbSoftlockEn_package", bState_LangEn);
            SetPackagePresent("AbSoftlockPl_package", bState_LangPl);
            
            // If both the Cz and Sk language packs are installed and Sk is dropped while Cz stays,
            // the Cz language and base packages are marked for reinstall.
            if (bState_CkBase == true) {
                var CkLang_Cz = this.BundlePackageList.FindBundlePackage("QuabevanPlusLangCz_package");
                var CkBase_Cz = this.BundlePackageList.FindBundlePackage("BraviRaseCz_package");
                var CkLang_Sk = this.BundlePackageList.FindBundlePackage("QuabevanPlusLangSk_package");

                if (CkLang_Cz != null && CkLang_Sk != null) {
                    if ((CkLang_Sk.State == PackageState.Present || CkLang_Sk.State == PackageState.Superseded)
                        && (CkLang_Cz.State == PackageState.Present || CkLang_Cz.State == PackageState.Superseded)) {
                        if (CkLang_Sk.RequestedPresent == false && CkLang_Cz.RequestedPresent == true) {
                            CkLang_Cz.RequestedReinstall = true;
                            CkBase_Cz.RequestedReinstall = true;
                        }
                    }
                }
            }
            
            // A fresh install over another installed version also reinstalls the wanted AdvanceCAD
            // packages. This must follow the SetPackagePresent calls that set RequestedPresent.
            if (this.InstallState == InstallationState.dsInst_ReadyToInstall && BraviRa.Model.IsOtherVerIcadInstalled == true) {
                SetReinstallPackageAdvanceCAD();
            }

            SetCkLanguageUiFromCheckedState();
        }

        /// <summary>
        /// Saves the Ck language from UI checked state Cz, En, Pl, Sk.
        /// </summary>
        public void SetCkLanguageFromCheckedState() {
            // Priority is Cz, En, Pl, Sk, so Cz plus Sk saves Cz, and nothing checked saves En.
            if (this.IsCheckedState_LangCz == true)
                BraviRa.Model.CkLanguage = "Cz";
            else
                if (this.IsCheckedState_LangEn == true)
                    BraviRa.Model.CkLanguage = "En";
                else
                    if (this.IsCheckedState_LangPl == true)
                        BraviRa.Model.CkLanguage = "Pl";
                    else
                        if (this.IsCheckedState_LangSk == true)
                            BraviRa.Model.CkLanguage = "Sk";
                        else
                            BraviRa.Model.CkLanguage = "En";
        }

        /// <summary>
        /// Saves the Ck language UI from UI checked state en-US, cs-CZ, pl-PL, sk-sk.
        /// </summary>
        private void SetCkLanguageUiFromCheckedState() {
            // The priority differs from SetCkLanguageFromCheckedState: En first, then Cz, Pl and
            // Sk. The initial en-US covers the case where nothing is checked.
            BraviRa.Model.CkLanguageUi = "en-US";

            if (this.IsCheckedState_LangEn == true)
                BraviRa.Model.CkLanguageUi = "en-US";
            else
                if (this.IsCheckedState_LangCz == true)
                    BraviRa.Model.CkLanguageUi = "cs-CZ";
                else
                    if (this.IsCheckedState_LangPl == true)
                        BraviRa.Model.CkLanguageUi = "pl-PL";
                    else
                        if (this.IsCheckedState_LangSk == true)
                            BraviRa.Model.CkLanguageUi = "sk-sk";
        }

        /// <summary>
        /// Sets the default library path.
        /// </summary>
        public void SetLibraryPathToDefault() {
            // Later checks overwrite earlier ones, so the priority is Sk, Pl, En, Cz; Czech uses
            // the folder name Cs.
            string langDirName = "";

            if (this.IsCheckedState_LangCz == true)
                langDirName = @"Cs";

            if (this.IsCheckedState_LangEn == true)
                langDirName = @"En";

            if (this.IsCheckedState_LangPl == true)
                langDirName = @"Pl";

            if (this.IsCheckedState_LangSk == true)
                langDirName = @"Sk";

            // With no language checked the path is empty; the type is LibDefault in either case.
            BraviRa.Model.LibraryDirectory = GetDefaultLibraryPathByLangDirName(langDirName);
            BraviRa.Model.LibraryType = Model.LibraryTypes.LibDefault.ToString();
        }

        /// <summary>
        /// Engine.FormatString expands Burn variables in CkProgramDataFolder. For example, a folder
        /// that formats to C:\Data with Cs gives C:\Data\Cs\Library. Empty input returns an empty
        /// string.
        /// </summary>
        public string GetDefaultLibraryPathByLangDirName(string langDirName) {
            if (string.IsNullOrEmpty(langDirName))
                return "";

            return Path.Combine(BraviRa.Model.Engine.FormatString(BraviRa.Model.CkProgramDataFolder), langDirName, "Library");
        }

        public void SetVariableCkProgramDataFolderBackup() {
            // Runs once per session: a name that is already set keeps its first timestamp, so
            // repeated calls return the same backup name.
            if (!string.IsNullOrEmpty(BraviRa.Model.CkBackupSubFolderName))
                return;

            DateTime dateTime = DateTime.Now;
            // Doubled braces are literal, giving a name like {yyyyMMdd-HHmmss}_backup in local
            // time. The backup folder is the data folder plus a space plus that name, and is left
            // unset when the data folder is empty.
            string szBackup = String.Format("{{{0}}}_backup", dateTime.ToString("yyyyMMdd-HHmmss"));
            BraviRa.Model.CkBackupSubFolderName = szBackup;

            if (!string.IsNullOrEmpty(BraviRa.Model.CkProgramDataFolder)) {
                BraviRa.Model.CkProgramDataFolderBackup = string.Format("{0} {1}", BraviRa.Model.CkProgramDataFolder, szBackup);
            }
        }

        /// <summary>
        /// Same scheme for the RC data folder, with its own once-only name.
        /// </summary>
        public void SetVariableCkRcProgramDataFolderBackup() {
            if (!string.IsNullOrEmpty(BraviRa.Model.CkRcBackupSubFolderName))
                return;

            DateTime dateTime = DateTime.Now;
            string szBackup = String.Format("{{{0}}}_backup", dateTime.ToString("yyyyMMdd-HHmmss"));
            BraviRa.Model.CkRcBackupSubFolderName = szBackup;

            if (!string.IsNullOrEmpty(BraviRa.Model.CkRcProgramDataFolder)) {
                BraviRa.Model.CkRcProgramDataFolderBackup = string.Format("{0} {1}", BraviRa.Model.CkRcProgramDataFolder, szBackup);
            }
        }

        public void SetVariableCkSoftlockModules() {
            // Reads the root view model's checkboxes, not this instance's. Basic adds B, Arch adds
            // D and MEP adds H, in that order, so Basic and MEP give BH; RC adds nothing.
            string CkSoftlockModules = "";

            if (BraviRa.MainViewModel.IsCheckedState_CkBasic) {
                CkSoftlockModules += "B";
            }

            if (BraviRa.MainViewModel.IsCheckedState_CkArch) {
                CkSoftlockModules += "D";
            }

            if (BraviRa.MainViewModel.IsCheckedState_CkMep) {
                CkSoftlockModules += "H";
            }

            BraviRa.Model.CkSoftlockModules = CkSoftlockModules;
        }

        /// <summary>
        /// Determines whether icad is run.
        /// </summary>
        /// <returns></returns>
        public bool IsIcadRun() {
            // The process name is matched without an extension, and any running process with that
            // name counts.
            System.Diagnostics.Process[] icadProcesses = System.Diagnostics.Process.GetProcessesByName("icad");
            return icadProcesses.Length != 0;
        }
    }
}
