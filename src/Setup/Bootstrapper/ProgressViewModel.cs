/*
 * Turns the installer engine's plan, cache, execute and apply events into an overall percentage
 * and a status message for the setup UI. The constructor subscribes every handler to the model's
 * bootstrapper events. PlanBegin resets the shared counters, and the cache and execute progress
 * events then store their own percentages. Progress is their sum divided by the phase count that
 * ApplyPhaseCount supplies, and ApplyComplete forces it to 100. Most handlers also check the root
 * view model's Waiting flag, ask the user whether to cancel, and answer the engine with Cancel or
 * Ok based on Canceled.
 */
using GalaSoft.MvvmLight;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// View model behind the progress display, bound through the change notifications that
    /// MvvmLight's ViewModelBase raises from the Progress and Message setters.
    /// </summary>
    public class ProgressViewModel : ViewModelBase
    {
        /// <summary>
        /// Owning view model, which supplies the Waiting and Canceled flags, the chosen UserAction,
        /// the installation state and the localized texts.
        /// </summary>
        private MainViewModel rootViewModel;
        /// <summary>
        /// Package id mapped to its position among the packages planned with an execute action: the
        /// first such package gets 0, the next 1, and so on. Dictionary.Add throws if the same id
        /// is planned twice within one planning pass.
        /// </summary>
        private Dictionary<string, int> executingPackageOrderIndex;

        /// <summary>
        /// Divisor for the overall percentage, taken from ApplyPhaseCount. The progress handlers
        /// divide by it, so it must hold a nonzero value before they run.
        /// </summary>
        private int progressPhasesCount;

        /// <summary>
        /// Overall cache percentage (0–100) reported by the engine, kept separately so it can be
        /// combined with the execute percentage.
        /// </summary>
        private int cacheProgress;
        /// <summary>
        /// Overall execute percentage (0–100), combined with cacheProgress in the same formula.
        /// </summary>
        private int executeProgress;

        private int progress;
        private string message;

        /// <summary>
        /// Must run after BraviRa.Model exists, because every subscription goes through
        /// BraviRa.Model.Bootstrapper. BraviRa.Run creates Model before MainViewModel for this
        /// reason.
        /// </summary>
        public ProgressViewModel(MainViewModel rootViewModel)
        {
            this.rootViewModel = rootViewModel;

            executingPackageOrderIndex = new Dictionary<string, int>();

            BraviRa.Model.Bootstrapper.ExecuteMsiMessage += ExecuteMsiMessage;
            BraviRa.Model.Bootstrapper.ExecuteProgress += ApplyExecuteProgress;
            BraviRa.Model.Bootstrapper.PlanBegin += PlanBegin;
            BraviRa.Model.Bootstrapper.PlanPackageComplete += PlanPackageComplete;
            BraviRa.Model.Bootstrapper.ApplyBegin += ApplyBegin;
            BraviRa.Model.Bootstrapper.ApplyPhaseCount += ApplyPhaseCount;
            BraviRa.Model.Bootstrapper.ApplyComplete += ApplyComplete;
            BraviRa.Model.Bootstrapper.Progress += ApplyProgress;
            BraviRa.Model.Bootstrapper.CacheAcquireProgress += CacheAcquireProgress;
            BraviRa.Model.Bootstrapper.CacheComplete += CacheComplete;
            BraviRa.Model.Bootstrapper.CachePackageBegin += CachePackageBegin;

            BraviRa.Model.Bootstrapper.ExecutePackageBegin += ExecutePackageBegin;
        }
        /// <summary>
        /// Read-only and computed on each access; it is true only while the installation view model
        /// reports the Applying state.
        /// </summary>
        public bool ProgressEnabled
        {
            get { return rootViewModel.InstallationViewModel.InstallState == InstallationViewModel.InstallationState.Applying; }
        }

        public int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                // The equality check keeps repeated progress callbacks with the same integer value
                // from raising a PropertyChanged each time.
                if (progress != value)
                {
                    progress = value;
                    RaisePropertyChanged(() => Progress);
                }
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                // Same guard as Progress: a new status text is announced only when it differs from
                // the current one.
                if (message != value)
                {
                    message = value;
                    RaisePropertyChanged(() => Message);
                }
            }
        }

        /// <summary>
        /// Occurs when planning is about to begin.
        /// </summary>
        private void PlanBegin(object sender, PlanBeginEventArgs e)
        {
            // Every handler that touches the shared counters, the index map or the cancel flags
            // locks this same instance, so updates from different callbacks do not interleave.
            lock (this)
            {
                // Clearing here lets a second plan, for example after the user changes the action,
                // start from an empty index and zero progress instead of adding to the previous
                // run.
                executingPackageOrderIndex.Clear();

                Message = "";
                Progress = 0;

                cacheProgress = 0;
                executeProgress = 0;
            }
        }

        /// <summary>
        /// Occurs after a package has been planned.
        /// </summary>
        private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            // Packages planned with ActionState.None are not executed, so they are left out and
            // the index numbers only the packages that will actually run.
            if (ActionState.None != e.Execute)
            {
                lock (this)
                {
                    // The current Count becomes the value, so positions follow the order in which
                    // the engine reports planned packages.
                    executingPackageOrderIndex.Add(e.PackageId, executingPackageOrderIndex.Count);
                }
            }
        }
        /// <summary>
        /// Occurs when a package is about to be cached.
        /// </summary>
        private void CachePackageBegin(object sender, CachePackageBeginEventArgs e)
        {
            lock (this)
            {
                // The localized download label is combined with the readable package name, e.g.
                // "<download text>: CAD basic cz" for AdvanceCAD_Cz_package.
                string textMessages = rootViewModel.GetTextFromRes("StrMessagePackageDownload");
                Message = textMessages + ": " + GetPackageDispName(e.PackageId);
                // Waiting is a request for a cancel question. QuestionCancelInstall clears it and
                // records the user's answer in Canceled before the engine gets its result.
                if (rootViewModel.Waiting)
                {
                    QuestionCancelInstall();
                }
                // Returning Result.Cancel tells the engine to stop this operation. Ok lets it
                // continue.
                e.Result = rootViewModel.Canceled ? Result.Cancel : Result.Ok;
            }
        }

        /// <summary>
        /// Occurs periodically to measure the progress of packages being acquired during a Cache operation.
        /// </summary>
        private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            lock (this)
            {
                // Worked example: with two phases, a cache percentage of 60 and no execution yet,
                // Progress becomes (60 + 0) / 2 = 30. Integer division drops any remainder.
                cacheProgress = e.OverallPercentage;
                Progress = (cacheProgress + executeProgress) / progressPhasesCount;
                if (rootViewModel.Waiting)
                {
                    QuestionCancelInstall();
                }
                e.Result = rootViewModel.Canceled ? Result.Cancel : Result.Ok;
            }
        }

        /// <summary>
        /// Occurs after the setup has finished caching packages.
        /// </summary>
        private void CacheComplete(object sender, CacheCompleteEventArgs e)
        {
            lock (this)
            {
                // Just in case the overall progress does not reach 100% sometimes, just mark it as complete since it is.
                cacheProgress = 100;
                // With two phases and no execution yet this gives (100 + 0) / 2 = 50, which is
                // half of the bar.
                Progress = (cacheProgress + executeProgress) / progressPhasesCount;
            }
        }
        /// <summary>
        /// Occurs we are about to start applying the installation. If we were doing a two-part process, this would be the first event we would receive from burn.exe.
        /// </summary>
        private void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            lock (this)
            {
            }
        }

        /// <summary>
        /// Occurs when the count of remaining progress bars has been set.
        /// </summary>
        private void ApplyPhaseCount(object sender, ApplyPhaseCountArgs e)
        {
            // Sets the divisor used by every later progress update. This handler takes no lock and
            // only stores the count.
            progressPhasesCount = e.PhaseCount;
        }

        /// <summary>
        /// Occurs when progress of caching or execution of packages has occurred during an apply operation.
        /// </summary>
        private void ApplyProgress(object sender, ProgressEventArgs e)
        {
            // This generic progress event does not change Progress. It is used only to poll for a
            // pending cancel request and pass the answer to the engine.
            lock (this)
            {
                if (rootViewModel.Waiting)
                {
                    QuestionCancelInstall();
                }
                e.Result = rootViewModel.Canceled ? Result.Cancel : Result.Ok;
            }
        }

        /// <summary>
        /// Occurs when the execution progress of a package changes during an apply.
        /// </summary>
        private void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                // Update the total progress bar.
                executeProgress = e.OverallPercentage;
                // Worked example: two phases, cache finished at 100 and execution at 40 give (100
                // + 40) / 2 = 70. With one phase and no cache progress, the execute percentage is
                // used directly.
                Progress = (cacheProgress + executeProgress) / progressPhasesCount;

                if (BraviRa.Model.Command.Display == Display.Embedded)
                {
                    // When using embedded UI, send progress to the parent process. We expect a parent handle to have been specified.
                    BraviRa.Model.Engine.SendEmbeddedProgress(e.ProgressPercentage, Progress);
                }
                if (rootViewModel.Waiting)
                {
                    QuestionCancelInstall();
                }
                e.Result = rootViewModel.Canceled ? Result.Cancel : Result.Ok;
            }
        }

        /// <summary>
        /// Occurs when Windows Installer sends a progress message.
        /// </summary>
        private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            // Windows Installer messages are not shown. They serve only as frequent callbacks on
            // which a cancel request can be answered.
            lock (this)
            {
                if (rootViewModel.Waiting)
                {
                    QuestionCancelInstall();
                }
                e.Result = rootViewModel.Canceled ? Result.Cancel : Result.Ok;
            }
        }
        /// <summary>
        /// Occurs when a package is about to be executed.
        /// </summary>
        private void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            lock (this)
            {
                // Determine if we're doing an install or uninstall.
                string textMessagesInstall = rootViewModel.UserAction == LaunchAction.Uninstall || BraviRa.Model.ActualPlannedAction == Model.ActualLaunchAction.Uninstall ? rootViewModel.GetTextFromRes("StrMessagePackageUninstall") : rootViewModel.GetTextFromRes("StrMessagePackageInstall");
                // A Cache plan overrides both labels, so packages being only downloaded show the
                // download text even during execution.
                if (BraviRa.Model.ActualPlannedAction == Model.ActualLaunchAction.Cache)
                {
                    textMessagesInstall = rootViewModel.GetTextFromRes("StrMessagePackageDownload");
                }

                // Unknown package ids fall through GetPackageDispName unchanged, so the message
                // still names the package by its raw id.
                Message = textMessagesInstall + ": " + GetPackageDispName(e.PackageId);

                if (rootViewModel.Waiting)
                {
                    QuestionCancelInstall();
                }
                e.Result = rootViewModel.Canceled ? Result.Cancel : Result.Ok;
            }
        }

        /// <summary>
        /// Occurs after all changes have been made.
        /// </summary>
        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            lock (this)
            {
                // Forces the bar to 100 and clears the text whatever percentages the engine last
                // sent. The counters are also set to 100, so a later update without a new
                // PlanBegin stays at full.
                Message = "";
                Progress = 100;

                cacheProgress = 100;
                executeProgress = 100;
            }
        }
        /// <summary>
        /// Shows the Yes/No cancel question owned by the main window and stores whether the user
        /// chose Yes.
        /// </summary>
        private void QuestionCancelInstall()
        {
            // Dispatcher.Invoke is synchronous, so the engine callback waits here until the user
            // answers on the bootstrapper dispatcher's thread.
            BraviRa.BootstrapperDispatcher.Invoke(() =>
            {
                // Clearing Waiting before the dialog means a single request produces a single
                // question, even while further callbacks arrive.
                rootViewModel.Waiting = false;
                // Yes sets Canceled to true and No sets it back to false, so answering No
                // withdraws an earlier cancel.
                rootViewModel.Canceled = (MessageBoxResult.Yes == MessageBox.Show(BraviRa.View, rootViewModel.GetTextFromRes("StrQuestionCancelInstallation"), BraviRa.MainViewModel.TextTitleMain, MessageBoxButton.YesNo, MessageBoxImage.Question));
            });
        }

        /// <summary>
        /// Maps engine package ids to the names shown in progress messages. Ids that are not listed
        /// are returned as they are.
        /// </summary>
        private string GetPackageDispName(string packageId)
        {
            string retval = "";

            switch (packageId)
            {
                // Balíčky AutoCADu
                case "AdvanceCAD_Cz_package": retval = "CAD basic cz"; break;
                case "AdvanceCAD_En_package": retval = "CAD basic en"; break;
                case "AdvanceCAD_Pl_package": retval = "CAD basic pl"; break;
                case "AdvanceCAD_Patch_package": retval = "CAD basic Patch"; break;

                // Balíčky Quabevan Plus
                case "BraviRaseCz_package": retval = "BraviRaseCz"; break;
                case "BraviRaseEn_package": retval = "BraviRaseEn"; break;
                case "BraviRasePl_package": retval = "BraviRasePl"; break;
                case "BraviRaseSk_package": retval = "BraviRaseSk"; break;
                case "QuabevanPlusLangCz_package": retval = "QuabevanPlusCz"; break;
                case "QuabevanPlusLangEn_package": retval = "QuabevanPlusEn"; break;
                case "QuabevanPlusLangPl_package": retval = "QuabevanPlusPl"; break;
                case "QuabevanPlusLangSk_package": retval = "QuabevanPlusSk"; break;
                case "QuabevanPlusDbCz_package": retval = "QuabevanPlusDbCz"; break;
                case "QuabevanPlusDbEn_package": retval = "QuabevanPlusDbEn"; break;
                case "QuabevanPlusDbPl_package": retval = "QuabevanPlusDbPl"; break;
                case "QuabevanPlusDbSk_package": retval = "QuabevanPlusDbSk"; break;
                case "QuabevanPlusSzdcCz_package": retval = "QuabevanPlusSZ"; break;

                case "BraviRaseCzPatch_package": retval = "BraviRaseCz Patch"; break;
                case "BraviRaseEnPatch_package": retval = "BraviRaseEn Patch"; break;
                case "BraviRasePlPatch_package": retval = "BraviRasePl Patch"; break;
                case "BraviRaseSkPatch_package": retval = "BraviRaseSk Patch"; break;
                case "QuabevanPlusLangCzPatch_package": retval = "QuabevanPlusCz Patch"; break;
                case "QuabevanPlusLangEnPatch_package": retval = "QuabevanPlusEn Patch"; break;
                case "QuabevanPlusLangPlPatch_package": retval = "QuabevanPlusPl Patch"; break;
                case "QuabevanPlusLangSkPatch_package": retval = "QuabevanPlusSk Patch"; break;
                case "QuabevanPlusDbCzPatch_package": retval = "QuabevanPlusDbCz Patch"; break;
                case "QuabevanPlusDbEnPatch_package": retval = "QuabevanPlusDbEn Patch"; break;
                case "QuabevanPlusDbPlPatch_package": retval = "QuabevanPlusDbPl Patch"; break;
                case "QuabevanPlusDbSkPatch_package": retval = "QuabevanPlusDbSk Patch"; break;

                case "BraviRaseCzHotfix_package": retval = "BraviRaseCz Hotfix"; break;
                case "BraviRaseEnHotfix_package": retval = "BraviRaseEn Hotfix"; break;
                case "BraviRasePlHotfix_package": retval = "BraviRasePl Hotfix"; break;
                case "BraviRaseSkHotfix_package": retval = "BraviRaseSk Hotfix"; break;
                case "QuabevanPlusLangCzHotfix_package": retval = "QuabevanPlusCz Hotfix"; break;
                case "QuabevanPlusLangEnHotfix_package": retval = "QuabevanPlusEn Hotfix"; break;
                case "QuabevanPlusLangPlHotfix_package": retval = "QuabevanPlusPl Hotfix"; break;
                case "QuabevanPlusLangSkHotfix_package": retval = "QuabevanPlusSk Hotfix"; break;
                case "QuabevanPlusDbCzHotfix_package": retval = "QuabevanPlusDbCz Hotfix"; break;
                case "QuabevanPlusDbEnHotfix_package": retval = "QuabevanPlusDbEn Hotfix"; break;
                case "QuabevanPlusDbPlHotfix_package": retval = "QuabevanPlusDbPl Hotfix"; break;
                case "QuabevanPlusDbSkHotfix_package": retval = "QuabevanPlusDbSk Hotfix"; break;

                // Balíčky Quabevan Plus RC
                case "QuabevanPlusRcBaseCz_package": retval = "QuabevanPlusRcBaseCz"; break;
                case "QuabevanPlusRcBaseEn_package": retval = "QuabevanPlusRcBaseEn"; break;
                case "QuabevanPlusRcBasePl_package": retval = "QuabevanPlusRcBasePl"; break;
                case "QuabevanPlusRcBaseSk_package": retval = "QuabevanPlusRcBaseSk"; break;
                case "QuabevanPlusRcLangCz_package": retval = "QuabevanPlusRcCz"; break;
                case "QuabevanPlusRcLangEn_package": retval = "QuabevanPlusRcEn"; break;
                case "QuabevanPlusRcLangPl_package": retval = "QuabevanPlusRcPl"; break;
                case "QuabevanPlusRcLangSk_package": retval = "QuabevanPlusRcSk"; break;

                case "QuabevanPlusRcBaseCzPatch_package": retval = "QuabevanPlusRcBaseCz Patch"; break;
                case "QuabevanPlusRcBaseEnPatch_package": retval = "QuabevanPlusRcBaseEn Patch"; break;
                case "QuabevanPlusRcBasePlPatch_package": retval = "QuabevanPlusRcBasePl Patch"; break;
                case "QuabevanPlusRcBaseSkPatch_package": retval = "QuabevanPlusRcBaseSk Patch"; break;
                case "QuabevanPlusRcLangCzPatch_package": retval = "QuabevanPlusRcCz Patch"; break;
                case "QuabevanPlusRcLangEnPatch_package": retval = "QuabevanPlusRcEn Patch"; break;
                case "QuabevanPlusRcLangPlPatch_package": retval = "QuabevanPlusRcPl Patch"; break;
                case "QuabevanPlusRcLangSkPatch_package": retval = "QuabevanPlusRcSk Patch"; break;

                case "QuabevanPlusRcBaseCzHotfix_package": retval = "QuabevanPlusRcBaseCz Hotfix"; break;
                case "QuabevanPlusRcBaseEnHotfix_package": retval = "QuabevanPlusRcBaseEn Hotfix"; break;
                case "QuabevanPlusRcBasePlHotfix_package": retval = "QuabevanPlusRcBasePl Hotfix"; break;
                case "QuabevanPlusRcBaseSkHotfix_package": retval = "QuabevanPlusRcBaseSk Hotfix"; break;
                case "QuabevanPlusRcLangCzHotfix_package": retval = "QuabevanPlusRcCz Hotfix"; break;
                case "QuabevanPlusRcLangEnHotfix_package": retval = "QuabevanPlusRcEn Hotfix"; break;
                case "QuabevanPlusRcLangPlHotfix_package": retval = "QuabevanPlusRcPl Hotfix"; break;
                case "QuabevanPlusRcLangSkHotfix_package": retval = "QuabevanPlusRcSk Hotfix"; break;


                case "AbProtect_package": retval = "AbProtect"; break;
                case "GrVfkImportCz_package": retval = "VfkImport Cz"; break;
                case "GrVfkImportCzPatch_package": retval = "VfkImport Cz Patch"; break;
                case "QuabevanPlusPrepare_package": retval = "QuabevanPlusPrepare"; break;

                // Both ids share one display name, so the message reads the same whichever of the
                // two packages runs.
                case "QuabevanPlusGTC_package":
                case "QuabevanPlusGTC_update_package": retval = "QuabevanPlus GTC"; break;

                case "AbSoftlockCz_package": retval = "AbSoftlock Cz"; break;
                case "AbSoftlockEn_package": retval = "AbSoftlock En"; break;
                case "AbSoftlockPl_package": retval = "AbSoftlock Pl"; break;
                case "LicenseServerCz_package": retval = "LicenseServer Cz"; break;
                case "LicenseServerEn_package": retval = "LicenseServer En"; break;
                case "LicenseServerPl_package": retval = "LicenseServer Pl"; break;

                // Závislosti
                case "VCredist_x86_2008SP1": retval = "Microsoft Visual C++ Redistributable 2008 x86"; break;
                case "VCredist_x64_2008SP1": retval = "Microsoft Visual C++ Redistributable 2008 x64"; break;
                case "VCredist_x86_2010SP1": retval = "Microsoft Visual C++ Redistributable 2010 x86"; break;
                case "VCredist_x64_2010SP1": retval = "Microsoft Visual C++ Redistributable 2010 x64"; break;
                case "VCredist_x86_2012": retval = "Microsoft Visual C++ Redistributable 2012 x86"; break;
                case "VCredist_x64_2012": retval = "Microsoft Visual C++ Redistributable 2012 x64"; break;
                case "VCredist_x86_2015": retval = "Microsoft Visual C++ Redistributable 2015 x86"; break;
                case "VCredist_x64_2015": retval = "Microsoft Visual C++ Redistributable 2015 x64"; break;
                case "VCredist_x86": retval = "Microsoft Visual C++ Redistributable x86"; break;
                case "VCredist_x64": retval = "Microsoft Visual C++ Redistributable x64"; break;
                case "Netfx35": retval = "Microsoft .NET Framework 3.5"; break;
                // This id maps to an empty name, so the message ends with the label and a colon
                // only.
                case "Microsoft .NET Framework 4": retval = ""; break;
                case "AccessDatabaseEngine_X64": retval = "Microsoft Access Database Engine 2010"; break;
                case "Office 2010 kb2516475 x64": retval = ""; break;
                case "GraitecBIMConnectx64": retval = "GraitecBIMConnectx64"; break;
                // Returning the id itself keeps the message meaningful for packages that have no
                // entry in this table.
                default: retval = packageId; break;
            }
            return retval;
        }
    }
}
