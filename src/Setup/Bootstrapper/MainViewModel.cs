/*
 * View model behind the setup wizard window of a WiX Burn bootstrapper. It holds the localized
 * texts, the enabled, visible and checked flags, and the commands that the pages bind to through
 * MVVM Light. Setting UserAction, InstallType or LayoutType rebuilds every text through
 * SetTextPropsByUserAction, which reads resource strings via GetTextFromRes and picks messages
 * from InstallationViewModel.InstallState and the bundle flags on BraviRa.Model. Navigation
 * commands rewrite Switcher.ActualSequenceOfPages and Switcher.ActualPageName. Feature and
 * language check states are mirrored to and from InstallationViewModel, and StartInstallCommand
 * copies them back and saves them as request states before it calls BraviRa.Plan.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Setup.Bootstrapper
{
  public class MainViewModel : ViewModelBase
  {
		/// <summary>
		/// Backing field for UserAction; writing it through the property also rebuilds every page
		/// text.
		/// </summary>
		private LaunchAction userAction;
		/// <summary>
		/// Read only inside SetTextPropsByUserAction: InstallType.Update changes the install button
		/// text and hides the installed-modules button.
		/// </summary>
		private InstallType installType;
		/// <summary>
		/// Read only by the Layout branch of SetTextPropsByUserAction, where LayoutLicenseServer
		/// selects its own progress message and exit title.
		/// </summary>
		private LayoutType layoutType;
		private bool isButtonBackEnable; 
    private bool isButtonNextEnable;
    /// <summary>
    /// Holds whatever the binding writes; nothing here reads it back or raises a change for it.
    /// </summary>
    private string comboLanguage;
		/// <summary>
		/// Every text field from here down to textThanks_InstallExitPage is filled from resources
		/// by SetTextPropsByUserAction and reset each time that method runs.
		/// </summary>
		private string textButton_StartAction;
		private string textButton_InstallQuabevan;		 
		private string textButton_Finish;
		private string textTitleMain;
		private string textTitle_InstallWelcomePage;
		private string textMessage_InstallWelcomePage;			
		private string textTitle_InstallMaintenanceWelcomePage; 
		private string textMessage_InstallMaintenanceWelcomePage;
    private string textTitle_InstallMaintenanceTypePage;
		private string textTitle_InstallLicensePage;
    private string textTitle_InstallDirPage;
    private string textMessage_InstallDirPage;
    private string textTitle_InstallLibraryPage;
    private string textMessage_InstallLibraryPage;
    private string textTitle_InstallFeaturesPage;
		private string textMessage_InstallFeaturesPage;
    private string textTitle_InstallLanguagesPage;
    private string textMessage_InstallLanguagesPage;
    private string textTitle_InstallVerifyReadyPage;
    private string textMessage_InstallVerifyReadyPage;
		private string textTitle_InstallProgressPage;
		private string textMessage_InstallProgressPage;
		private string textTitle_InstallFatalErrorPage;
		private string textMessage_InstallFatalErrorPage;
		private string textErrorCode_InstallFatalErrorPage;
		private string textTitle_InstallRestartRequiredPage;
		private string textMessage_InstallRestartRequiredPage;
		private string textTitle_InstallExitPage;
		private string textMessage_InstallExitPage;
    private string textThanks_InstallExitPage;      
    /// <summary>
    /// These start enabled; FeatureCheckedStateByLang recomputes the Arch, Mep and Rc flags each
    /// time a Cz, En or Pl language is chosen.
    /// </summary>
    private bool isEnabled_LangCz = true;
    private bool isEnabled_LangEn = true;
    private bool isEnabled_LangPl = true;
    private bool isEnabled_CkBasic = true;
    private bool isEnabled_CkArch = true;
    private bool isEnabled_CkMep = true;
    private bool isEnabled_CkRc = true;
    /// <summary>
    /// Check states start false; FeatureCheckedStateToUi loads them from InstallationViewModel and
    /// FeatureCheckedStateFromUi writes them back.
    /// </summary>
    private bool isCheckedState_CkBasic;
    private bool isCheckedState_CkArch;
    private bool isCheckedState_CkMep;
    private bool isCheckedState_CkRc;
    private bool isCheckedState_LangCz;
    private bool isCheckedState_LangEn;
    private bool isCheckedState_LangPl;
    private bool isCheckedState_LangSk;
    /// <summary>
    /// Expander states for the four feature groups; the IsExpanded setters keep at most one of them
    /// true.
    /// </summary>
    private bool isExpanded_CkArch;
    private bool isExpanded_CkMep;
    private bool isExpanded_CkRc;
    private bool isExpanded_CkBasic;
    /// <summary>
    /// Most of the visibility flags start true; SetTextPropsByUserAction recomputes the
    /// RunQuabevan, RunAuthorize, OpenFolder, ShowInstalledModules and message flags for the
    /// current action.
    /// </summary>
    private bool isAnimateTitleBar = true;
    private bool enabledBtn_StartSetup = true;
    private bool isEnabled_BtnLibrary = true;
    private bool isVisibleBtn_RunQuabevan = true;
    private bool isVisibleBtn_CancelNoRestart;
    private bool isVisibleBtn_ShowInstalledModules = true;
    private bool isVisibleBtn_ShowCheckLicense;
    private bool isVisibleText_ShowCheckLicenseInfo = true;
    private bool isVisibleBtn_OpenFolder;
    private bool isVisibleTextMessage_InstallVerifyReadyPage = true;
    private bool isVisibleTextMessageHyp_InstallVerifyReadyPage = true;
    private bool isVisibleTextMessageHypAddonSk_InstallVerifyReadyPage = true;
    private bool isVisibleTextMessageHyp_InstallExitPage = true;
    private bool isVisibleTextMessageHypAddonSk_InstallExitPage = true;
    private bool isVisibleTextMessage_InstallFatalErrorPage = true;
    private bool isVisibleTextMessageHyp_InstallFatalErrorPage = true;
    private bool isVisibleBtn_RunAuthorize = true;
    /// <summary>
    /// File names and link labels set by SetHyperlinksProps from resources; the two patch entries
    /// are combined with a path by Switcher.CombinePathAssembly.
    /// </summary>
    private string hyperlinkFile_InstallationGuide;
    private string hyperlinkFile_InstallationPatch;
    private string hyperlinkFile2_InstallationPatch;
    private string strHyperlinkFile_InstallationPatch;
    private string strHyperlinkFile2_InstallationPatch;
    private string hyperlinkFile_SysRequirements;
    private string hyperlinkFile_LicenceAgreement;

    /// <summary>
    /// Czech link set; SetHyperlinksProps fills it, with A1 and C1 depending on
    /// BundleIsInstallSZDC.
    /// </summary>
    private string hyperlinkCK_A1_Cz;
    private string hyperlinkCK_A2_Cz;
    private string hyperlinkCK_A3_Cz;
    private string hyperlinkCK_B1_Cz;
    private string hyperlinkCK_B2_Cz;
    private string hyperlinkCK_B3_Cz;
    private string hyperlinkCK_B4_Cz;
    private string hyperlinkCK_C1_Cz;
    private string hyperlinkCK_C2_Cz;

    /// <summary>
    /// English link set, filled by SetHyperlinksProps with fixed strings.
    /// </summary>
    private string hyperlinkCK_A1_En;
    private string hyperlinkCK_A2_En;
    private string hyperlinkCK_A3_En;
    private string hyperlinkCK_B1_En;
    private string hyperlinkCK_B2_En;
    private string hyperlinkCK_B3_En;
    private string hyperlinkCK_B4_En;
    private string hyperlinkCK_C1_En;
    private string hyperlinkCK_C2_En;

    /// <summary>
    /// Polish link set, filled by SetHyperlinksProps with fixed strings.
    /// </summary>
    private string hyperlinkCK_A1_Pl;
    private string hyperlinkCK_A2_Pl;
    private string hyperlinkCK_A3_Pl;
    private string hyperlinkCK_B1_Pl;
    private string hyperlinkCK_B2_Pl;
    private string hyperlinkCK_B3_Pl;
    private string hyperlinkCK_B4_Pl;
    private string hyperlinkCK_C1_Pl;
    private string hyperlinkCK_C2_Pl;

    /// <summary>
    /// Enable flags for the library folder button and text box; both start true and only their
    /// setters change them here.
    /// </summary>
    private bool isEnabledBtn_DirLibraryChange = true;
    private bool isEnabledText_LibraryDirectory = true;
    /// <summary>
    /// Each command field stays null until its property is first read, then holds that one
    /// RelayCommand for the life of the view model.
    /// </summary>
    private RelayCommand backCommand;
    private RelayCommand nextCommand;
    private RelayCommand startCkSetupCommand;
    private RelayCommand exitCommand;
    private RelayCommand minimizeCommand;
    private RelayCommand endCommand;
    private RelayCommand endCommandNoRestart;
    private RelayCommand startInstallCommand;
    private RelayCommand installModifyCommand;
    private RelayCommand installRepairCommand;
    private RelayCommand installRemoveCommand;
    private RelayCommand runLayoutLicenseServerModeCommand;
    private RelayCommand runLayoutModeCommand;
    private RelayCommand runQuabevanCommand;
    private RelayCommand runAuthorizeCommand;
    private RelayCommand openFolderCommand;
    private RelayCommand dirChangeCommand;
    private RelayCommand dirLibraryChangeCommand;
    private RelayCommand installLibraryPageCommand;


    [System.ComponentModel.DefaultValue(null)]  // nastavení generátoru kódu
    public BootstrapperApplication Bootstrapper // The bootstrapper application in a convenient form.
    {
      // Assigned once in the constructor, after the two child view models are built.
      get;
      private set;
    }

    /// <summary>
    /// Public get and set so the hosting window can store its handle here.
    /// </summary>
    [System.ComponentModel.DefaultValue(0)]  // nastavení generátoru kódu
    public IntPtr ViewWindowHandle { get; set; }

    [System.ComponentModel.DefaultValue(null)]  // nastavení generátoru kódu
    public InstallationViewModel InstallationViewModel
    {
      // Created in the constructor with this view model as its owner; state checks, feature checks
      // and error codes are read from it throughout.
      get;
      private set;
    }

    [System.ComponentModel.DefaultValue(null)]  // nastavení generátoru kódu
    public ProgressViewModel ProgressViewModel
    {
      // Created in the constructor with this view model as its owner.
      get;
      private set;
    }

    /// <summary>
    /// The setter raises no change event for UserAction itself; bound pages see the change through
    /// the text and visibility properties that SetTextPropsByUserAction sets.
    /// </summary>
    public LaunchAction UserAction
    {
      get
      {
        return this.userAction;
      }
      set
      {
        // The field is stored first because SetTextPropsByUserAction reads other state and the
        // property value must already be current when InstallType or LayoutType later call it.
        this.userAction = value;
        this.SetTextPropsByUserAction(value);
      }
    }

    public InstallType InstallType
    {
      get
      {
        return this.installType;
      }
      set
      {
        // Re-runs the text rebuild with the current action so the Update button text and
        // module-button visibility follow at once.
        this.installType = value;
        this.SetTextPropsByUserAction(this.UserAction);
      }
    }

    public LayoutType LayoutType
    {
      get
      {
        return this.layoutType;
      }
      set
      {
        // Re-runs the text rebuild so a Layout action shows the matching license-server or full
        // layout texts.
        this.layoutType = value;
        this.SetTextPropsByUserAction(this.UserAction);
      }
    }

    [System.ComponentModel.DefaultValue(false)]  // nastavení generátoru kódu
    public bool Canceled { get; set; }

    [System.ComponentModel.DefaultValue(false)]  // nastavení generátoru kódu
    public bool Waiting { get; set; }


    /// <summary>
    /// Both child view models receive this instance before Bootstrapper is assigned, so during
    /// their constructors Bootstrapper still reads null.
    /// </summary>
    public MainViewModel(BootstrapperApplication bootstrapper)
    {
			this.InstallationViewModel = new InstallationViewModel(this);
      this.ProgressViewModel = new ProgressViewModel(this);
			this.Bootstrapper = bootstrapper;
    }

    public bool IsButtonBackEnable
    {
      get { return this.isButtonBackEnable; }

      set
      {
        this.isButtonBackEnable = value;
        this.RaisePropertyChanged(() => this.IsButtonBackEnable);
      }
    }

    public bool IsButtonNextEnable
    {
      get { return this.isButtonNextEnable; }

      set
      {
        this.isButtonNextEnable = value;
        this.RaisePropertyChanged(() => this.IsButtonNextEnable);
      }
    }

    /// <summary>
    /// The setter raises no PropertyChanged, so a value written from code is not pushed back to
    /// bound controls.
    /// </summary>
    public string ComboLanguage
    {
      get { return this.comboLanguage; }

      set
      {
        this.comboLanguage = value;
      }
		}

		/// <summary>
		/// Set only from SetTextPropsByUserAction for Install, Modify, Repair and Uninstall; Layout
		/// and other actions keep the previous value.
		/// </summary>
		public string TextButton_StartAction
		{
			get { return this.textButton_StartAction; }
			private set
			{
				this.textButton_StartAction = value;
				this.RaisePropertyChanged(() => this.TextButton_StartAction);
			}
		}

		/// <summary>
		/// Set only in the Install branch; the full install branch switches it to the update text
		/// when InstallType is Update.
		/// </summary>
		public string TextButton_InstallQuabevan
		{
			get { return this.textButton_InstallQuabevan; }
			private set
			{
				this.textButton_InstallQuabevan = value;
				this.RaisePropertyChanged(() => this.TextButton_InstallQuabevan);
			}
		}
    

		/// <summary>
		/// Reset to the plain finish text on each rebuild and replaced by the restart text when a
		/// restart is required.
		/// </summary>
		public string TextButton_Finish
		{
			get { return this.textButton_Finish; }
			private set
			{
				this.textButton_Finish = value;
				this.RaisePropertyChanged(() => this.TextButton_Finish);
			}
		}

		public string TextTitleMain
		{
			get { return this.textTitleMain; }
			private set
			{
				this.textTitleMain = value;
				// This setter names the property by string rather than by expression, so renaming
				// TextTitleMain needs this string changed too.
				this.RaisePropertyChanged("TextTitleMain");
			}
		}

		public string TextTitle_InstallWelcomePage
		{
			get { return this.textTitle_InstallWelcomePage; }
			private set
			{
				this.textTitle_InstallWelcomePage = value;
				this.RaisePropertyChanged(() => this.TextTitle_InstallWelcomePage);
			}
		}
		
		public string TextMessage_InstallWelcomePage
		{
			get { return this.textMessage_InstallWelcomePage; }
			private set
			{
				this.textMessage_InstallWelcomePage = value;
				this.RaisePropertyChanged(() => this.TextMessage_InstallWelcomePage);
			}
		}		
		
		public string TextTitle_InstallMaintenanceWelcomePage
		{
			get { return this.textTitle_InstallMaintenanceWelcomePage; }
			private set
			{
				this.textTitle_InstallMaintenanceWelcomePage = value;
				this.RaisePropertyChanged(() => this.TextTitle_InstallMaintenanceWelcomePage);
			}
		}
		
		public string TextMessage_InstallMaintenanceWelcomePage
		{
			get { return this.textMessage_InstallMaintenanceWelcomePage; }
			private set
			{
				this.textMessage_InstallMaintenanceWelcomePage = value;
				this.RaisePropertyChanged(() => this.TextMessage_InstallMaintenanceWelcomePage);
			}
		}				

		public string TextTitle_InstallMaintenanceTypePage
		{
			get { return this.textTitle_InstallMaintenanceTypePage; }
			private set
			{
				this.textTitle_InstallMaintenanceTypePage = value;
				this.RaisePropertyChanged(() => this.TextTitle_InstallMaintenanceTypePage);
			}
		}

    public string TextTitle_InstallLicensePage
    {
      get { return this.textTitle_InstallLicensePage; }
      private set
      {
        this.textTitle_InstallLicensePage = value;
        this.RaisePropertyChanged(() => this.TextTitle_InstallLicensePage);
      }
    }

    public string TextTitle_InstallDirPage
    {
      get { return this.textTitle_InstallDirPage; }
      private set
      {
        this.textTitle_InstallDirPage = value;
        this.RaisePropertyChanged(() => this.TextTitle_InstallDirPage);
      }
    }
    
		public string TextMessage_InstallDirPage
    {
      get { return this.textMessage_InstallDirPage; }
      private set
      {
        this.textMessage_InstallDirPage = value;
        this.RaisePropertyChanged(() => this.TextMessage_InstallDirPage);
      }
    }

    public string TextTitle_InstallLibraryPage
    {
      get { return this.textTitle_InstallLibraryPage; }
      private set
      {
        this.textTitle_InstallLibraryPage = value;
        this.RaisePropertyChanged(() => this.TextTitle_InstallLibraryPage);
      }
    }

    public string TextMessage_InstallLibraryPage
    {
      get { return this.textMessage_InstallLibraryPage; }
      private set
      {
        this.textMessage_InstallLibraryPage = value;
        this.RaisePropertyChanged(() => this.TextMessage_InstallLibraryPage);
      }
    }

    public string TextTitle_InstallFeaturesPage
    {
      get { return this.textTitle_InstallFeaturesPage; }
      private set
      {
        this.textTitle_InstallFeaturesPage = value;
        this.RaisePropertyChanged(() => this.TextTitle_InstallFeaturesPage);
      }
    }

		public string TextMessage_InstallFeaturesPage
		{
			get { return this.textMessage_InstallFeaturesPage; }
			private set
			{
				this.textMessage_InstallFeaturesPage = value;
				this.RaisePropertyChanged(() => this.TextMessage_InstallFeaturesPage);
			}
		}

    public string TextTitle_InstallLanguagesPage
    {
      get { return this.textTitle_InstallLanguagesPage; }
      private set
      {
        this.textTitle_InstallLanguagesPage = value;
        this.RaisePropertyChanged(() => this.TextTitle_InstallLanguagesPage);
      }
    }

    public string TextMessage_InstallLanguagesPage
    {
      get { return this.textMessage_InstallLanguagesPage; }
      private set
      {
        this.textMessage_InstallLanguagesPage = value;
        this.RaisePropertyChanged(() => this.TextMessage_InstallLanguagesPage);
      }
    }

    public string TextTitle_InstallVerifyReadyPage
    {
      get { return this.textTitle_InstallVerifyReadyPage; }
      private set
      {
        this.textTitle_InstallVerifyReadyPage = value;
        this.RaisePropertyChanged(() => this.TextTitle_InstallVerifyReadyPage);
      }
    }

    public string TextMessage_InstallVerifyReadyPage
    {
      get { return this.textMessage_InstallVerifyReadyPage; }
      private set
      {
        this.textMessage_InstallVerifyReadyPage = value;
        this.RaisePropertyChanged(() => this.TextMessage_InstallVerifyReadyPage);
      }
    }

		public string TextTitle_InstallProgressPage
		{
			get { return this.textTitle_InstallProgressPage; }
			private set
			{
				this.textTitle_InstallProgressPage = value;
				this.RaisePropertyChanged(() => this.TextTitle_InstallProgressPage);
			}
		}

		public string TextMessage_InstallProgressPage
		{
			get { return this.textMessage_InstallProgressPage; }
			private set
			{
				this.textMessage_InstallProgressPage = value;
				this.RaisePropertyChanged(() => this.TextMessage_InstallProgressPage);
			}
		}

		public string TextTitle_InstallFatalErrorPage
		{
			get { return this.textTitle_InstallFatalErrorPage; }
			private set
			{
				this.textTitle_InstallFatalErrorPage = value;
				this.RaisePropertyChanged(() => this.TextTitle_InstallFatalErrorPage);
			}
		}

		public string TextMessage_InstallFatalErrorPage
		{
			get { return this.textMessage_InstallFatalErrorPage; }
			private set
			{
				this.textMessage_InstallFatalErrorPage = value;
				this.RaisePropertyChanged(() => this.TextMessage_InstallFatalErrorPage);
			}
		}

		/// <summary>
		/// Empty when ErrorCode counts as success, otherwise the formatted error code built in
		/// SetTextPropsByUserAction.
		/// </summary>
		public string TextErrorCode_InstallFatalErrorPage
		{
			get { return this.textErrorCode_InstallFatalErrorPage; }
			private set
			{
				this.textErrorCode_InstallFatalErrorPage = value;
				this.RaisePropertyChanged(() => this.TextErrorCode_InstallFatalErrorPage);
			}
		}

		public string TextTitle_InstallRestartRequiredPage
		{
			get { return this.textTitle_InstallRestartRequiredPage; }
			private set
			{
				this.textTitle_InstallRestartRequiredPage = value;
				this.RaisePropertyChanged(() => this.TextTitle_InstallRestartRequiredPage);
			}
		}

		public string TextMessage_InstallRestartRequiredPage
		{
			get { return this.textMessage_InstallRestartRequiredPage; }
			private set
			{
				this.textMessage_InstallRestartRequiredPage = value;
				this.RaisePropertyChanged(() => this.TextMessage_InstallRestartRequiredPage);
			}
		}

		public string TextTitle_InstallExitPage
		{
			get { return this.textTitle_InstallExitPage; }
			private set
			{
				this.textTitle_InstallExitPage = value;
				this.RaisePropertyChanged(() => this.TextTitle_InstallExitPage);
			}
		}

		public string TextMessage_InstallExitPage
		{
			get { return this.textMessage_InstallExitPage; }
			private set
			{
				this.textMessage_InstallExitPage = value;
				this.RaisePropertyChanged(() => this.TextMessage_InstallExitPage);
			}
		}

    /// <summary>
    /// Install, Modify and Repair use one thanks text, Uninstall another; Layout and other actions
    /// leave the previous value.
    /// </summary>
    public string TextThanks_InstallExitPage
    {
      get { return this.textThanks_InstallExitPage; }
      private set
      {
        this.textThanks_InstallExitPage = value;
        this.RaisePropertyChanged(() => this.TextThanks_InstallExitPage);
      }
    }


    /// <summary>
    /// Starts true and is changed only through this setter in the shown code.
    /// </summary>
    public bool IsEnabled_LangCz
    {
      get { return this.isEnabled_LangCz; }
      set
      {
        this.isEnabled_LangCz = value;
        this.RaisePropertyChanged(() => this.IsEnabled_LangCz);
      }
    }

    /// <summary>
    /// Read-only and derived from IsValidCheckedLanguageSk. Its change is raised from the Arch
    /// and language setters.
    /// </summary>
    public bool IsEnabled_LangSk
    {
      get { return this.IsValidCheckedLanguageSk; }
    }

    public bool IsEnabled_LangEn
    {
      get { return this.isEnabled_LangEn; }
      set
      {
        this.isEnabled_LangEn = value;
        this.RaisePropertyChanged(() => this.IsEnabled_LangEn);
      }
    }

    public bool IsEnabled_LangPl
    {
      get { return this.isEnabled_LangPl; }
      set
      {
        this.isEnabled_LangPl = value;
        this.RaisePropertyChanged(() => this.IsEnabled_LangPl);
      }
    }

    /// <summary>
    /// No code here turns this off; unlike Arch, Mep and Rc it is not recomputed by
    /// FeatureCheckedStateByLang.
    /// </summary>
    public bool IsEnabled_CkBasic
    {
      get { return this.isEnabled_CkBasic; }
      set
      {
        this.isEnabled_CkBasic = value;
        this.RaisePropertyChanged(() => this.IsEnabled_CkBasic);
      }
    }

    /// <summary>
    /// Recomputed by FeatureCheckedStateByLang: true when any of Cz, En, Pl or Sk is checked.
    /// </summary>
    public bool IsEnabled_CkArch
    {
      get { return this.isEnabled_CkArch; }
      set
      {
        this.isEnabled_CkArch = value;
        this.RaisePropertyChanged(() => this.IsEnabled_CkArch);
      }
    }

    /// <summary>
    /// Recomputed by FeatureCheckedStateByLang: true only when Cz or Sk is checked.
    /// </summary>
    public bool IsEnabled_CkMep
    {
      get { return this.isEnabled_CkMep; }
      set
      {
        this.isEnabled_CkMep = value;
        this.RaisePropertyChanged(() => this.IsEnabled_CkMep);
      }
    }

    /// <summary>
    /// Recomputed by FeatureCheckedStateByLang: true when Cz, En or Pl is checked.
    /// </summary>
    public bool IsEnabled_CkRc
    {
      get { return this.isEnabled_CkRc; }
      set
      {
        this.isEnabled_CkRc = value;
        this.RaisePropertyChanged(() => this.IsEnabled_CkRc);
      }
    }

    /// <summary>
    /// Every set raises notifications even if the value is unchanged, because no equality check
    /// guards the setter.
    /// </summary>
    public bool IsCheckedState_CkBasic
    {
      get { return this.isCheckedState_CkBasic; }
      set
      {
        this.isCheckedState_CkBasic = value;
        this.RaisePropertyChanged(() => this.IsCheckedState_CkBasic);
        // IsValidCheckedFeature is computed from all four feature flags, so its change has to be
        // raised from each of their setters.
        this.RaisePropertyChanged(() => this.IsValidCheckedFeature);
        // Recomputes IsEnabled_BtnLibrary; Basic does not count toward it, so this call only
        // reapplies the value from Arch and Mep.
        this.OnFeatureCheckedState();
      }
    }

    /// <summary>
    /// Arch also feeds IsValidCheckedLanguageSk and IsEnabled_LangSk, so this setter raises those
    /// two in addition to the feature validity.
    /// </summary>
    public bool IsCheckedState_CkArch
    {
      get { return this.isCheckedState_CkArch; }
      set
      {
        this.isCheckedState_CkArch = value;
        this.RaisePropertyChanged(() => this.IsCheckedState_CkArch);
        this.RaisePropertyChanged(() => this.IsValidCheckedFeature);
        this.RaisePropertyChanged(() => this.IsValidCheckedLanguageSk);
        this.RaisePropertyChanged(() => this.IsEnabled_LangSk);
        // Checking or unchecking Arch can turn the library button on or off, which NextExecute
        // reads when deciding to insert the library page.
        OnFeatureCheckedState();
      }
    }

    public bool IsCheckedState_CkMep
    {
      get { return this.isCheckedState_CkMep; }
      set
      {
        // Mep counts toward IsEnabled_BtnLibrary like Arch, but does not affect the Sk language
        // rule.
        this.isCheckedState_CkMep = value;
        this.RaisePropertyChanged(() => this.IsCheckedState_CkMep);
        this.RaisePropertyChanged(() => this.IsValidCheckedFeature);
        OnFeatureCheckedState();
      }
    }

    /// <summary>
    /// Rc counts toward IsValidCheckedFeature only; it does not enable the library button.
    /// </summary>
    public bool IsCheckedState_CkRc
    {
      get { return this.isCheckedState_CkRc; }
      set
      {
        this.isCheckedState_CkRc = value;
        this.RaisePropertyChanged(() => this.IsCheckedState_CkRc);
        this.RaisePropertyChanged(() => this.IsValidCheckedFeature);
        this.OnFeatureCheckedState();
      }
    }

    /// <summary>
    /// Cz, En and Pl behave like radio buttons: only a true value is accepted and it clears the
    /// other two, while setting false is ignored, so a language is unchecked only by choosing
    /// another one.
    /// </summary>
    public bool IsCheckedState_LangCz 
    {
      get { return this.isCheckedState_LangCz; }
      set
      {
        if (value == true)
        {
          // Fields are written directly rather than through the other setters so they don't rerun
          // feature updates and library resets for each cleared language.
          isCheckedState_LangCz = value;
          isCheckedState_LangEn = false;
          isCheckedState_LangPl = false;
          this.RaisePropertyChanged(() => this.IsCheckedState_LangCz);
          this.RaisePropertyChanged(() => this.IsCheckedState_LangEn);
          this.RaisePropertyChanged(() => this.IsCheckedState_LangPl);
          this.RaisePropertyChanged(() => this.IsValidCheckedLanguage);
          this.RaisePropertyChanged(() => this.IsValidCheckedLanguageSk);
          this.RaisePropertyChanged(() => this.IsEnabled_LangSk);
          // Runs after the flags settle: it may clear LangSk, recompute feature enablement and
          // uncheck features the new language does not allow.
          FeatureCheckedStateByLang();
          // Called last so the default library folder is chosen from the final language flags,
          // including any LangSk clearing just done.
          SetLibraryPathToDefault();
        }
      }
    }

    /// <summary>
    /// Example: with Cz checked, setting En true clears Cz, then FeatureCheckedStateByLang clears
    /// Sk, disables Mep and unchecks it if it was checked.
    /// </summary>
    public bool IsCheckedState_LangEn
    {
      get { return this.isCheckedState_LangEn; }
      set
      {
        if (value == true)
        {
          isCheckedState_LangCz = false;
          isCheckedState_LangEn = value;
          isCheckedState_LangPl = false;
          this.RaisePropertyChanged(() => this.IsCheckedState_LangCz);
          this.RaisePropertyChanged(() => this.IsCheckedState_LangEn);
          this.RaisePropertyChanged(() => this.IsCheckedState_LangPl);
          this.RaisePropertyChanged(() => this.IsValidCheckedLanguage);
          this.RaisePropertyChanged(() => this.IsValidCheckedLanguageSk);
          this.RaisePropertyChanged(() => this.IsEnabled_LangSk);
          FeatureCheckedStateByLang();
          SetLibraryPathToDefault();
        }
      }
    }

    /// <summary>
    /// Same radio-style rule as Cz and En; a false value is ignored.
    /// </summary>
    public bool IsCheckedState_LangPl
    {
      get { return this.isCheckedState_LangPl; }
      set
      {
        if (value == true)
        {
          isCheckedState_LangCz = false;
          isCheckedState_LangEn = false;
          isCheckedState_LangPl = value;
          this.RaisePropertyChanged(() => this.IsCheckedState_LangCz);
          this.RaisePropertyChanged(() => this.IsCheckedState_LangEn);
          this.RaisePropertyChanged(() => this.IsCheckedState_LangPl);
          this.RaisePropertyChanged(() => this.IsValidCheckedLanguage);
          this.RaisePropertyChanged(() => this.IsValidCheckedLanguageSk);
          this.RaisePropertyChanged(() => this.IsEnabled_LangSk);
          FeatureCheckedStateByLang();
          SetLibraryPathToDefault();
        }
      }
    }

    /// <summary>
    /// Unlike Cz, En and Pl, this setter accepts false and does not recompute feature enablement or
    /// the library path.
    /// </summary>
    public bool IsCheckedState_LangSk
    {
      get { return this.isCheckedState_LangSk; }
      set
      {
        this.isCheckedState_LangSk = value;
        this.RaisePropertyChanged(() => this.IsCheckedState_LangSk);
        // IsValidCheckedLanguage does not count Sk, but the change is raised here anyway so
        // bindings re-read it.
        this.RaisePropertyChanged(() => this.IsValidCheckedLanguage);
      }
    }

    /// <summary>
    /// Accordion rule: expanding one group collapses the other three, while collapsing one leaves
    /// the rest as they are.
    /// </summary>
    public bool IsExpanded_CkArch
    {
      get { return this.isExpanded_CkArch; }
      set
      {
        // The others are cleared through their fields so their setters don't run and bounce back
        // into this one.
        if (value == true)
        {
          isExpanded_CkMep = false;
          isExpanded_CkRc = false;
          isExpanded_CkBasic = false;
          this.RaisePropertyChanged(() => this.IsExpanded_CkMep);
          this.RaisePropertyChanged(() => this.IsExpanded_CkRc);
          this.RaisePropertyChanged(() => this.IsExpanded_CkBasic);
        }
        this.isExpanded_CkArch = value;
        this.RaisePropertyChanged(() => this.IsExpanded_CkArch);
      }
    }

    /// <summary>
    /// Same accordion rule as IsExpanded_CkArch, applied from the Mep group.
    /// </summary>
    public bool IsExpanded_CkMep
    {
      get { return this.isExpanded_CkMep; }
      set
      {
        if (value == true)
        {
          isExpanded_CkArch = false;
          isExpanded_CkRc = false;
          isExpanded_CkBasic = false;
          this.RaisePropertyChanged(() => this.IsExpanded_CkArch);
          this.RaisePropertyChanged(() => this.IsExpanded_CkRc);
          this.RaisePropertyChanged(() => this.IsExpanded_CkBasic);
        }
        this.isExpanded_CkMep = value;
        this.RaisePropertyChanged(() => this.IsExpanded_CkMep);
      }
    }

    /// <summary>
    /// Same accordion rule as IsExpanded_CkArch, applied from the Rc group.
    /// </summary>
    public bool IsExpanded_CkRc
    {
      get { return this.isExpanded_CkRc; }
      set
      {
        if (value == true)
        {
          isExpanded_CkArch = false;
          isExpanded_CkMep = false;
          isExpanded_CkBasic = false;
          this.RaisePropertyChanged(() => this.IsExpanded_CkArch);
          this.RaisePropertyChanged(() => this.IsExpanded_CkMep);
          this.RaisePropertyChanged(() => this.IsExpanded_CkBasic);
        }
        this.isExpanded_CkRc = value;
        this.RaisePropertyChanged(() => this.IsExpanded_CkRc);
      }
    }

    /// <summary>
    /// Same accordion rule as IsExpanded_CkArch, applied from the Basic group.
    /// </summary>
    public bool IsExpanded_CkBasic
    {
      get { return this.isExpanded_CkBasic; }
      set
      {
        if (value == true)
        {
          isExpanded_CkArch = false;
          isExpanded_CkMep = false;
          isExpanded_CkRc = false;
          this.RaisePropertyChanged(() => this.IsExpanded_CkArch);
          this.RaisePropertyChanged(() => this.IsExpanded_CkMep);
          this.RaisePropertyChanged(() => this.IsExpanded_CkRc);
        }
        this.isExpanded_CkBasic = value;
        this.RaisePropertyChanged(() => this.IsExpanded_CkBasic);
      }
    }

    /// <summary>
    /// True when at least one of the four features is checked; no notification of its own, so each
    /// feature setter raises it.
    /// </summary>
    public bool IsValidCheckedFeature
    {
      get
      {
        return (this.IsCheckedState_CkBasic || this.IsCheckedState_CkArch || this.IsCheckedState_CkMep || this.IsCheckedState_CkRc);
      }
    }

    /// <summary>
    /// True only when exactly one of Cz, En and Pl is checked, for example Cz alone gives 1 and
    /// true, none gives 0 and false; Sk is not counted.
    /// </summary>
    public bool IsValidCheckedLanguage
    {
      get
      {
        int iCount = 0;
        if (this.isCheckedState_LangCz == true) { iCount++; }
        if (this.isCheckedState_LangEn == true) { iCount++; }
        if (this.isCheckedState_LangPl == true) { iCount++; }
        return (iCount == 1);
      }
    }

    /// <summary>
    /// Sk is offered only when Arch and Cz are both checked; IsEnabled_LangSk returns this value.
    /// </summary>
    public bool IsValidCheckedLanguageSk
    {
      get
      {
        return (this.IsCheckedState_CkArch && isCheckedState_LangCz);
      }
    }

    public bool IsAnimateTitleBar
    {
      get { return this.isAnimateTitleBar; }
      set
      {
        this.isAnimateTitleBar = value;
        this.RaisePropertyChanged(() => this.IsAnimateTitleBar);
      }
    }

    public bool EnabledBtn_StartSetup
    {
      get { return this.enabledBtn_StartSetup; }

      set
      {
        this.enabledBtn_StartSetup = value;
        this.RaisePropertyChanged(() => this.EnabledBtn_StartSetup);
      }
    }

    public bool IsEnabled_BtnLibrary
    {
      get { return this.isEnabled_BtnLibrary; }
      set
      {
        this.isEnabled_BtnLibrary = value;
        this.RaisePropertyChanged(() => this.IsEnabled_BtnLibrary);
      }
    }

    public bool IsVisibleBtn_RunQuabevan
    {
      get { return this.isVisibleBtn_RunQuabevan; }
      set
      {
        this.isVisibleBtn_RunQuabevan = value;
        this.RaisePropertyChanged(() => this.IsVisibleBtn_RunQuabevan);
      }
    }

    public bool IsVisibleBtn_CancelNoRestart
    {
      get { return this.isVisibleBtn_CancelNoRestart; }
      set
      {
        this.isVisibleBtn_CancelNoRestart = value;
        this.RaisePropertyChanged(() => this.IsVisibleBtn_CancelNoRestart);
      }
    }

    public bool IsVisibleBtn_ShowInstalledModules
    {
      get { return this.isVisibleBtn_ShowInstalledModules; }
      set
      {
        this.isVisibleBtn_ShowInstalledModules = value;
        this.RaisePropertyChanged(() => this.IsVisibleBtn_ShowInstalledModules);
      }
    }

    public bool IsVisibleBtn_ShowCheckLicense
    {
      get { return this.isVisibleBtn_ShowCheckLicense; }
      set
      {
        this.isVisibleBtn_ShowCheckLicense = value;
        this.RaisePropertyChanged(() => this.IsVisibleBtn_ShowCheckLicense);
      }
    }

    public bool IsVisibleText_ShowCheckLicenseInfo
    {
      get { return this.isVisibleText_ShowCheckLicenseInfo; }
      set
      {
        this.isVisibleText_ShowCheckLicenseInfo = value;
        this.RaisePropertyChanged(() => this.IsVisibleText_ShowCheckLicenseInfo);
      }
    }

    public bool IsVisibleBtn_OpenFolder
    {
      get { return this.isVisibleBtn_OpenFolder; }
      set
      {
        this.isVisibleBtn_OpenFolder = value;
        this.RaisePropertyChanged(() => this.IsVisibleBtn_OpenFolder);
      }
    }

    public bool IsVisibleTextMessage_InstallVerifyReadyPage
    {
      get { return this.isVisibleTextMessage_InstallVerifyReadyPage; }
      set
      {
        this.isVisibleTextMessage_InstallVerifyReadyPage = value;
        this.RaisePropertyChanged(() => this.IsVisibleTextMessage_InstallVerifyReadyPage);
      }
    }

    public bool IsVisibleTextMessageHyp_InstallVerifyReadyPage
    {
      get { return this.isVisibleTextMessageHyp_InstallVerifyReadyPage; }
      set
      {
        this.isVisibleTextMessageHyp_InstallVerifyReadyPage = value;
        this.RaisePropertyChanged(() => this.IsVisibleTextMessageHyp_InstallVerifyReadyPage);
      }
    }

    public bool IsVisibleTextMessageHypAddonSk_InstallVerifyReadyPage
    {
      get { return this.isVisibleTextMessageHypAddonSk_InstallVerifyReadyPage; }
      set
      {
        this.isVisibleTextMessageHypAddonSk_InstallVerifyReadyPage = value;
        this.RaisePropertyChanged(() => this.IsVisibleTextMessageHypAddonSk_InstallVerifyReadyPage);
      }
    }

    public bool IsVisibleTextMessageHyp_InstallExitPage
    {
      get { return this.isVisibleTextMessageHyp_InstallExitPage; }
      set
      {
        this.isVisibleTextMessageHyp_InstallExitPage = value;
        this.RaisePropertyChanged(() => this.IsVisibleTextMessageHyp_InstallExitPage);
      }
    }

    public bool IsVisibleTextMessageHypAddonSk_InstallExitPage
    {
      get { return this.isVisibleTextMessageHypAddonSk_InstallExitPage; }
      set
      {
        this.isVisibleTextMessageHypAddonSk_InstallExitPage = value;
        this.RaisePropertyChanged(() => this.IsVisibleTextMessageHypAddonSk_InstallExitPage);
      }
    }

    public bool IsVisibleTextMessage_InstallFatalErrorPage
    {
      get { return this.isVisibleTextMessage_InstallFatalErrorPage; }
      set
      {
        this.isVisibleTextMessage_InstallFatalErrorPage = value;
        this.RaisePropertyChanged(() => this.IsVisibleTextMessage_InstallFatalErrorPage);
      }
    }

    public bool IsVisibleTextMessageHyp_InstallFatalErrorPage
    {
      get { return this.isVisibleTextMessageHyp_InstallFatalErrorPage; }
      set
      {
        this.isVisibleTextMessageHyp_InstallFatalErrorPage = value;
        this.RaisePropertyChanged(() => this.IsVisibleTextMessageHyp_InstallFatalErrorPage);
      }
    }

    public bool IsVisibleBtn_RunAuthorize
    {
      get { return this.isVisibleBtn_RunAuthorize; }
      set
      {
        this.isVisibleBtn_RunAuthorize = value;
        this.RaisePropertyChanged(() => this.IsVisibleBtn_RunAuthorize);
      }
    }

    public bool IsVisible_UiLanguage
    {
      // Computed from the bundle flag on each read and never raised, so the UI sees it as fixed
      // for the session.
      get { return !BraviRa.Model.BundleIsInstallAddonSk; }
    }

    public string InstallDirectory
    {
      // The stored value may contain engine variable references; the getter returns it passed
      // through Engine.FormatString, while the setter stores the raw value.
      get { return BraviRa.Model.Engine.FormatString(BraviRa.Model.InstallDirectory); }
      set
      {
        // Writes straight into the shared model, which is where the folder dialog and
        // SetLibraryPathToDefault also keep their values.
        BraviRa.Model.InstallDirectory = value;
        this.RaisePropertyChanged(() => this.InstallDirectory);
      }
    }

    public string LibraryDirectory
    {
      // Same formatted read and raw write as InstallDirectory, backed by
      // BraviRa.Model.LibraryDirectory.
      get { return BraviRa.Model.Engine.FormatString(BraviRa.Model.LibraryDirectory); }
      set
      {
        BraviRa.Model.LibraryDirectory = value;
        this.RaisePropertyChanged(() => this.LibraryDirectory);
      }
    }

    public string LibraryType
    {
      // Plain pass-through to the model; SetLibraryPathToDefault resets it to the LibDefault name
      // without going through this setter.
      get { return BraviRa.Model.LibraryType; }
      set
      {
        BraviRa.Model.LibraryType = value;
        this.RaisePropertyChanged(() => this.LibraryType);
      }
    }

    public bool IsEnabledBtn_DirLibraryChange
    {
      get { return this.isEnabledBtn_DirLibraryChange; }
      set
      {
        this.isEnabledBtn_DirLibraryChange = value;
        this.RaisePropertyChanged(() => this.IsEnabledBtn_DirLibraryChange);
      }
    }

    public bool IsEnabledText_LibraryDirectory
    {
      get { return this.isEnabledText_LibraryDirectory; }
      set
      {
        this.isEnabledText_LibraryDirectory = value;
        this.RaisePropertyChanged(() => this.IsEnabledText_LibraryDirectory);
      }
    }

    /// <summary>
    /// Hyperlink properties have private setters; they are filled only by SetHyperlinksProps.
    /// </summary>
    public string HyperlinkFile_InstallationGuide
    {
      get { return this.hyperlinkFile_InstallationGuide; }
      private set
      {
        this.hyperlinkFile_InstallationGuide = value;
        this.RaisePropertyChanged(() => this.HyperlinkFile_InstallationGuide);
      }
    }

    public string HyperlinkFile_InstallationPatch
    {
      get { return this.hyperlinkFile_InstallationPatch; }
      private set
      {
        this.hyperlinkFile_InstallationPatch = value;
        this.RaisePropertyChanged(() => this.HyperlinkFile_InstallationPatch);
      }
    }

    public string HyperlinkFile2_InstallationPatch
    {
      get { return this.hyperlinkFile2_InstallationPatch; }
      private set
      {
        this.hyperlinkFile2_InstallationPatch = value;
        this.RaisePropertyChanged(() => this.HyperlinkFile2_InstallationPatch);
      }
    }

    public string StrHyperlinkFile_InstallationPatch
    {
      get { return this.strHyperlinkFile_InstallationPatch; }
      private set
      {
        this.strHyperlinkFile_InstallationPatch = value;
        this.RaisePropertyChanged(() => this.StrHyperlinkFile_InstallationPatch);
      }
    }

    public string StrHyperlinkFile2_InstallationPatch
    {
      get { return this.strHyperlinkFile2_InstallationPatch; }
      private set
      {
        this.strHyperlinkFile2_InstallationPatch = value;
        this.RaisePropertyChanged(() => this.StrHyperlinkFile2_InstallationPatch);
      }
    }

    public string HyperlinkFile_SysRequirements
    {
      get { return this.hyperlinkFile_SysRequirements; }
      private set
      {
        this.hyperlinkFile_SysRequirements = value;
        this.RaisePropertyChanged(() => this.HyperlinkFile_SysRequirements);
      }
    }

    public string HyperlinkFile_LicenceAgreement
    {
      get { return this.hyperlinkFile_LicenceAgreement; }
      private set
      {
        this.hyperlinkFile_LicenceAgreement = value;
        this.RaisePropertyChanged(() => this.HyperlinkFile_LicenceAgreement);
      }
    }

    public string HyperlinkCK_A1_Cz
    {
      get { return this.hyperlinkCK_A1_Cz; }
      private set
      {
        this.hyperlinkCK_A1_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A1_Cz);
      }
    }

    public string HyperlinkCK_A2_Cz
    {
      get { return this.hyperlinkCK_A2_Cz; }
      private set
      {
        this.hyperlinkCK_A2_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A2_Cz);
      }
    }
    public string HyperlinkCK_A3_Cz
    {
      get { return this.hyperlinkCK_A3_Cz; }
      private set
      {
        this.hyperlinkCK_A3_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A3_Cz);
      }
    }
    public string HyperlinkCK_B1_Cz
    {
      get { return this.hyperlinkCK_B1_Cz; }
      private set
      {
        this.hyperlinkCK_B1_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B1_Cz);
      }
    }
    public string HyperlinkCK_B2_Cz
    {
      get { return this.hyperlinkCK_B2_Cz; }
      private set
      {
        this.hyperlinkCK_B2_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B2_Cz);
      }
    }
    public string HyperlinkCK_B3_Cz
    {
      get { return this.hyperlinkCK_B3_Cz; }
      private set
      {
        this.hyperlinkCK_B3_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B3_Cz);
      }
    }
    public string HyperlinkCK_B4_Cz
    {
      get { return this.hyperlinkCK_B4_Cz; }
      private set
      {
        this.hyperlinkCK_B4_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B4_Cz);
      }
    }
    public string HyperlinkCK_C1_Cz
    {
      get { return this.hyperlinkCK_C1_Cz; }
      private set
      {
        this.hyperlinkCK_C1_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_C1_Cz);
      }
    }
    public string HyperlinkCK_C2_Cz
    {
      get { return this.hyperlinkCK_C2_Cz; }
      private set
      {
        this.hyperlinkCK_C2_Cz = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_C2_Cz);
      }
    }

    public string HyperlinkCK_A1_En
    {
      get { return this.hyperlinkCK_A1_En; }
      private set
      {
        this.hyperlinkCK_A1_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A1_En);
      }
    }

    public string HyperlinkCK_A2_En
    {
      get { return this.hyperlinkCK_A2_En; }
      private set
      {
        this.hyperlinkCK_A2_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A2_En);
      }
    }
    public string HyperlinkCK_A3_En
    {
      get { return this.hyperlinkCK_A3_En; }
      private set
      {
        this.hyperlinkCK_A3_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A3_En);
      }
    }
    public string HyperlinkCK_B1_En
    {
      get { return this.hyperlinkCK_B1_En; }
      private set
      {
        this.hyperlinkCK_B1_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B1_En);
      }
    }
    public string HyperlinkCK_B2_En
    {
      get { return this.hyperlinkCK_B2_En; }
      private set
      {
        this.hyperlinkCK_B2_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B2_En);
      }
    }
    public string HyperlinkCK_B3_En
    {
      get { return this.hyperlinkCK_B3_En; }
      private set
      {
        this.hyperlinkCK_B3_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B3_En);
      }
    }
    public string HyperlinkCK_B4_En
    {
      get { return this.hyperlinkCK_B4_En; }
      private set
      {
        this.hyperlinkCK_B4_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B4_En);
      }
    }
    public string HyperlinkCK_C1_En
    {
      get { return this.hyperlinkCK_C1_En; }
      private set
      {
        this.hyperlinkCK_C1_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_C1_En);
      }
    }
    public string HyperlinkCK_C2_En
    {
      get { return this.hyperlinkCK_C2_En; }
      private set
      {
        this.hyperlinkCK_C2_En = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_C2_En);
      }
    }


    public string HyperlinkCK_A1_Pl
    {
      get { return this.hyperlinkCK_A1_Pl; }
      private set
      {
        this.hyperlinkCK_A1_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A1_Pl);
      }
    }

    public string HyperlinkCK_A2_Pl
    {
      get { return this.hyperlinkCK_A2_Pl; }
      private set
      {
        this.hyperlinkCK_A2_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A2_Pl);
      }
    }
    public string HyperlinkCK_A3_Pl
    {
      get { return this.hyperlinkCK_A3_Pl; }
      private set
      {
        this.hyperlinkCK_A3_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_A3_Pl);
      }
    }
    public string HyperlinkCK_B1_Pl
    {
      get { return this.hyperlinkCK_B1_Pl; }
      private set
      {
        this.hyperlinkCK_B1_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B1_Pl);
      }
    }
    public string HyperlinkCK_B2_Pl
    {
      get { return this.hyperlinkCK_B2_Pl; }
      private set
      {
        this.hyperlinkCK_B2_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B2_Pl);
      }
    }
    public string HyperlinkCK_B3_Pl
    {
      get { return this.hyperlinkCK_B3_Pl; }
      private set
      {
        this.hyperlinkCK_B3_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B3_Pl);
      }
    }
    public string HyperlinkCK_B4_Pl
    {
      get { return this.hyperlinkCK_B4_Pl; }
      private set
      {
        this.hyperlinkCK_B4_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_B4_Pl);
      }
    }
    public string HyperlinkCK_C1_Pl
    {
      get { return this.hyperlinkCK_C1_Pl; }
      private set
      {
        this.hyperlinkCK_C1_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_C1_Pl);
      }
    }
    public string HyperlinkCK_C2_Pl
    {
      get { return this.hyperlinkCK_C2_Pl; }
      private set
      {
        this.hyperlinkCK_C2_Pl = value;
        this.RaisePropertyChanged(() => this.HyperlinkCK_C2_Pl);
      }
    }


    #region Execute Methods

    /// <summary>
    /// Runs when setup starts: it may first downgrade the install state, then either advances to
    /// the next page or switches to the fatal error sequence.
    /// </summary>
    private void StartCkSetupExecute()
    {
      // zjisteni, jestli ma pokracovat, pokud je neco pritomno:
      if (this.InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInst_ReadyToInstall && BraviRa.Model.IsOtherVerIcadInstalled)
      {
        // Answering No turns a ready install into Failed_OtherVerIcadInstalled, which the switch
        // below routes to the fatal error pages.
        if (System.Windows.MessageBox.Show(BraviRa.View, GetTextFromRes("StrMessageOtherVerIcadInstalledQuestionReinstall"),
                                                  BraviRa.MainViewModel.TextTitleMain, MessageBoxButton.YesNo,
                                                  MessageBoxImage.Question) == MessageBoxResult.No)
          this.InstallationViewModel.InstallState = InstallationViewModel.InstallationState.Failed_OtherVerIcadInstalled;
      }
      // An update is only allowed when the model is in service-pack setup mode; otherwise the
      // state becomes Failed_NoSetupModeServicePack and the fatal path is taken.
      if (this.InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInst_ReadyToUpdate && !BraviRa.Model.IsSetupModeServicePack)
      {
        this.InstallationViewModel.InstallState = InstallationViewModel.InstallationState.Failed_NoSetupModeServicePack;
      }
      // States not listed in either group fall through, so the wizard stays on its current page.
      switch (this.InstallationViewModel.InstallState)
			{
				case InstallationViewModel.InstallationState.dsInst_ReadyToInstall:
				case InstallationViewModel.InstallationState.dsInst_ReadyToUpdate:
				case InstallationViewModel.InstallationState.dsInst_DetectedPresent:
					// Ready and present states continue with normal navigation in the page
					// sequence already set up.
					NextExecute();
					break;
				case InstallationViewModel.InstallationState.Failed_UnsupportedSystem:
				case InstallationViewModel.InstallationState.Failed_UnsupportedLangPackInstalled:
				case InstallationViewModel.InstallationState.Failed_OtherVerIcadInstalled:
				case InstallationViewModel.InstallationState.Failed_NoSetupModeServicePack:
				case InstallationViewModel.InstallationState.dsInst_DetectOlderVersion:
				case InstallationViewModel.InstallationState.dsInst_DetectNewerVersion:
				case InstallationViewModel.InstallationState.dsInst_DetectNewerHotfixVersion:
				case InstallationViewModel.InstallationState.dsInst_DetectActualHotfixVersion:
				case InstallationViewModel.InstallationState.dsInstAddonSk_DetectedPresent:
				case InstallationViewModel.InstallationState.dsInstAddonSk_DetectAnyVersion:
					// Setting UserAction to Unknown runs SetTextPropsByUserAction, which fills the
					// fatal error message from the current InstallState before the page changes.
					this.UserAction = LaunchAction.Unknown;
					// A new list is made so later inserts into ActualSequenceOfPages leave
					// Switcher.SequenceFatalError untouched.
					Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);
					Switcher.ActualPageName = Switcher.GetFirstPageName();
					break;
			}
		}

    /// <summary>
    /// Moves one page back in the current sequence and collapses every feature expander.
    /// </summary>
    private void BackExecute()
    {
      Switcher.ActualPageName = Switcher.GetBackPageName(Switcher.ActualPageName);
      // Chained assignment runs right to left, each setter receiving false, so no setter clears
      // the others and each only raises its own change.
      this.IsExpanded_CkArch = this.IsExpanded_CkMep = this.IsExpanded_CkRc = this.IsExpanded_CkBasic = false;
    }

    /// <summary>
    /// Before advancing, a Modify run on the features page may insert the library page right after
    /// the current one, then navigation moves forward and all expanders collapse.
    /// </summary>
    private void NextExecute()
    {
      // IsEnabled_BtnLibrary is true only when Arch or Mep is checked, so this gate already
      // implies the inner Arch or Mep test.
      if (this.UserAction == LaunchAction.Modify && Switcher.ActualPageName == Switcher.PageName.InstallFeaturesPage && this.IsEnabled_BtnLibrary)
      {
        // Guards against inserting the library page twice when the user goes back to the features
        // page and presses Next again.
        if (!Switcher.GetNextPageName(Switcher.ActualPageName).Equals(Switcher.PageName.InstallLibraryPage))
        {
          if (this.IsCheckedState_CkArch || this.IsCheckedState_CkMep)
          {
            // The page is inserted only when none of the three named features is present in the
            // CkBase package.
            if (!this.InstallationViewModel.IsFeaturePresentInPackageCkBase("QuabevanArchFeature")
              && !this.InstallationViewModel.IsFeaturePresentInPackageCkBase("QuabevanMepFeature")
              && !this.InstallationViewModel.IsFeaturePresentInPackageCkBase("QuabevanBasicFeature"))
            {
              // Example: sequence [Welcome, Features, Verify] on Features gives i = 1, and
              // inserting at 2 yields [Welcome, Features, Library, Verify].
              int i = Switcher.ActualSequenceOfPages.IndexOf(Switcher.ActualPageName);
              Switcher.ActualSequenceOfPages.Insert(i + 1, Switcher.PageName.InstallLibraryPage);
            }
          }
        }
      }
      Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
      this.IsExpanded_CkArch = this.IsExpanded_CkMep = this.IsExpanded_CkRc = this.IsExpanded_CkBasic = false;
    }

    /// <summary>
    /// While the install state is Applying, exit only sets Waiting; in any other state the user is
    /// asked to confirm and Yes shuts down the bootstrapper dispatcher.
    /// </summary>
    private void ExitExecute()
    {
      if (this.InstallationViewModel.InstallState == InstallationViewModel.InstallationState.Applying)
      {
        // Waiting is set under a lock on this instance so code elsewhere that locks the same
        // object sees the write in order.
        lock (this)
        {
          this.Waiting = true;
        }
      }
      else if (System.Windows.MessageBox.Show(BraviRa.View, GetTextFromRes("StrQuestionCancelInstallation"), BraviRa.MainViewModel.TextTitleMain,
                                                   MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
      {
        BraviRa.BootstrapperDispatcher.InvokeShutdown();
      }
    }

    /// <summary>
    /// Restarts the machine first when a restart is required or initiated, then shuts down the
    /// bootstrapper dispatcher.
    /// </summary>
    private void EndExecute()
    {
      if (this.InstallationViewModel.IsRestartRequired || this.InstallationViewModel.IsRestartInitiated)
      {
        // shutdown.exe with -r restarts and -t 0 sets a zero-second delay.
        Process.Start("shutdown.exe", "-r -t 0");
      }
      BraviRa.BootstrapperDispatcher.InvokeShutdown();
    }

		/// <summary>
		/// Ends the UI without starting a restart; the restart page shows its button through
		/// IsVisibleBtn_CancelNoRestart.
		/// </summary>
		private void EndExecuteNoRestart()
		{
			BraviRa.BootstrapperDispatcher.InvokeShutdown();
		}

    /// <summary>
    /// Shows a folder picker on the bootstrapper dispatcher thread, starting at the current
    /// formatted install directory, and stores the chosen path only when the dialog returns OK.
    /// </summary>
    private void DirChangeExecute()
    {
      BraviRa.BootstrapperDispatcher.Invoke(new Action(() =>
      {
        System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
        dlg.RootFolder = System.Environment.SpecialFolder.MyComputer;
        dlg.SelectedPath = this.InstallDirectory;
        dlg.Description = GetTextFromRes("StrMessageInstallDirDlg");
        System.Windows.Forms.DialogResult dlgResult = dlg.ShowDialog();
        if (dlgResult == System.Windows.Forms.DialogResult.OK)
        {
          // The setter stores the path in the model and raises the change so the bound text box
          // updates.
          this.InstallDirectory = dlg.SelectedPath;
        }
      }));
    }

    /// <summary>
    /// Same flow as DirChangeExecute, but for the library folder and with its own dialog
    /// description.
    /// </summary>
    private void DirLibraryChangeExecute()
    {
      BraviRa.BootstrapperDispatcher.Invoke(new Action(() =>
      {
        System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
        dlg.RootFolder = System.Environment.SpecialFolder.MyComputer;
        dlg.SelectedPath = this.LibraryDirectory;
        dlg.Description = GetTextFromRes("StrMessageInstallLibraryDlg");
        System.Windows.Forms.DialogResult dlgResult = dlg.ShowDialog();
        if (dlgResult == System.Windows.Forms.DialogResult.OK)
        {
          this.LibraryDirectory = dlg.SelectedPath;
        }
      }));
    }

    /// <summary>
    /// Inserts the library page after the current page when it is not already next, then moves to
    /// it; unlike NextExecute it doesn't check features or the action.
    /// </summary>
    private void InstallLibraryPageExecute()
    {
      if (!Switcher.GetNextPageName(Switcher.ActualPageName).Equals(Switcher.PageName.InstallLibraryPage))
      {
        int i = Switcher.ActualSequenceOfPages.IndexOf(Switcher.ActualPageName);
        Switcher.ActualSequenceOfPages.Insert(i+1, Switcher.PageName.InstallLibraryPage);
      }
      Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
    }

		#endregion

		#region Text Methods

		/// <summary>
		/// Rebuilds every page text and the action-dependent visibility flags; the parameter named
		/// UserAction hides the property of the same name, so all checks in this method use the
		/// passed value.
		/// </summary>
		public void SetTextPropsByUserAction(LaunchAction UserAction)
		{
			// Texts that do not depend on the action are reloaded first on every call.
			this.TextTitleMain          = GetTextFromRes("StrTitleMainWindow");
			this.TextButton_Finish      = GetTextFromRes("StrBtnFinish");

      this.TextTitle_InstallLicensePage = GetTextFromRes("StrTitleInstallLicensePage");
      this.TextTitle_InstallWelcomePage = GetTextFromRes("StrTitleInstallWelcomePage");
      this.TextMessage_InstallWelcomePage = GetTextFromRes("StrMessageInstallWelcomePage");
      this.TextTitle_InstallMaintenanceWelcomePage = GetTextFromRes("StrTitleInstallMaintenanceWelcomePage");
      this.TextMessage_InstallMaintenanceWelcomePage = GetTextFromRes("StrMessageInstallMaintenanceWelcomePage");
      this.TextTitle_InstallMaintenanceTypePage = GetTextFromRes("StrTitleInstallMaintenanceTypePage");
      this.TextTitle_InstallFeaturesPage = GetTextFromRes("StrTitleInstallFeaturesPage");
			this.TextMessage_InstallFeaturesPage = GetTextFromRes("StrMessageInstallFeaturesPage");
      this.TextTitle_InstallLanguagesPage = GetTextFromRes("StrTitleInstallLanguagesPage");
      this.TextMessage_InstallLanguagesPage = GetTextFromRes("StrMessageInstallLanguagesPage");
      this.TextTitle_InstallDirPage = GetTextFromRes("StrTitleInstallDirPage");
      this.TextMessage_InstallDirPage = GetTextFromRes("StrMessageInstallDirPage");
      this.TextTitle_InstallLibraryPage = GetTextFromRes("StrTitleInstallLibraryPage");
      this.TextMessage_InstallLibraryPage = GetTextFromRes("StrMessageInstallLibraryPage");
			
			this.TextTitle_InstallRestartRequiredPage = GetTextFromRes("StrTitleInstallRestartRequiredPage");
			this.TextMessage_InstallRestartRequiredPage = GetTextFromRes("StrMessageInstallRestartRequiredPage");
			this.TextTitle_InstallFatalErrorPage = GetTextFromRes("StrTitleInstallFatalErrorPage");
			// A cancel replaces any state-specific fatal message and also leaves the error code
			// text as it was.
			if (!BraviRa.MainViewModel.Canceled)
			{
				// HRESULT rule: a non-negative code counts as success and gives an empty string;
				// otherwise, for example, -1 formats as "Error 0xffffffff" because the hex format
				// prints the 32-bit pattern.
				this.TextErrorCode_InstallFatalErrorPage = Hresult.Succeeded(this.InstallationViewModel.ErrorCode) ? "" : string.Format("{0} 0x{1:x}", "Error", this.InstallationViewModel.ErrorCode);

				// Picks the fatal error message from the install state; several detection states
				// share a message and anything unlisted gets the general fatal text.
				switch (this.InstallationViewModel.InstallState) 
				{
          case InstallationViewModel.InstallationState.Failed_RunningIcad:
						this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageDetectedRunningIcadInstallFatalErrorPage");
						break;
					case InstallationViewModel.InstallationState.Failed_UnsupportedSystem:
						this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageUnsupportedSystemInstallFatalErrorPage");
            // On ARM or ARM64 the unsupported-system message is replaced by the
            // architecture-specific one.
            if (CkHelper.ArchitectureInfo.IsArm64() || CkHelper.ArchitectureInfo.IsArm())
            {
              this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageUnsupportedArchitectureArmFatalErrorPage");
            }
            break;
          case InstallationViewModel.InstallationState.Failed_OtherVerIcadInstalled:
						this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageOtherVerIcadInstalledFatalErrorPage");
						break;
          case InstallationViewModel.InstallationState.Failed_NoSetupModeServicePack:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageNoSetupModeServicePackFatalErrorPage");
            break;
          case InstallationViewModel.InstallationState.Failed_UnsupportedLangPackInstalled:
						this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageUnsupportedLangPackInstalledFatalErrorPage");
						break;
					case InstallationViewModel.InstallationState.dsHotfix_Uninstall:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsHotfixUninstall");
            break;
          case InstallationViewModel.InstallationState.dsHotfix_NoDetectedBaseVersion:
						// The same missing-base state reads differently for a hotfix bundle and
						// for other bundles.
						this.TextMessage_InstallFatalErrorPage = BraviRa.Model.BundleIsHotfix ? GetTextFromRes("StrMessage_dsNoBaseVersionForHotfix") : GetTextFromRes("StrMessage_dsNoBaseVersion");
						break;
          case InstallationViewModel.InstallationState.dsInstAddonSk_NoDetectedLangPackCz:
          case InstallationViewModel.InstallationState.dsInstAddonSk_NoDetectedValidCkVersion:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsAddonSkNoDetectedValidCkVer");
						break;
					case InstallationViewModel.InstallationState.dsInstAddonSk_DetectAnyVersion:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsAnyVersion");
						break;
					case InstallationViewModel.InstallationState.dsInstAddonSk_DetectedPresent:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsActualAddon");
            break;
          case InstallationViewModel.InstallationState.dsHotfix_DetectedPresent:
					case InstallationViewModel.InstallationState.dsHotfix_DetectedActualBaseVersion:
					case InstallationViewModel.InstallationState.dsInst_DetectedPresent:
					case InstallationViewModel.InstallationState.dsInst_DetectActualHotfixVersion:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsActual");
						break;
					case InstallationViewModel.InstallationState.dsHotfix_DetectedNewerBaseVersion:
					case InstallationViewModel.InstallationState.dsHotfix_DetectedNewerHotfixVersion:
					case InstallationViewModel.InstallationState.dsInst_DetectNewerVersion:
					case InstallationViewModel.InstallationState.dsInst_DetectNewerHotfixVersion:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsNewerVersion");
						break;
					case InstallationViewModel.InstallationState.dsInst_DetectOlderVersion:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsOlderVersion");
						break;
					case InstallationViewModel.InstallationState.Failed_PackageDownloadUrl:
						this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessagePackageDownloadUrlFatalErrorPage");
						break;
					case InstallationViewModel.InstallationState.Failed_PackageMismatch:
						this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessagePackageMismatchFatalErrorPage");
						break;
					default:
            this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageInstallFatalErrorPage");
						break;
				}
			}
			else
			{
        this.TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageCancelInstallFatalErrorPage");
			}

      // Layout and the other actions show no exit message; the cases below set their own.
      this.TextMessage_InstallExitPage = "";
      switch (UserAction)
      {
        // Bundle kind is tested in the order add-on, hotfix, service pack, full install, so a
        // bundle flagged as more than one kind gets the first matching texts.
        case LaunchAction.Install:
          this.TextButton_StartAction = GetTextFromRes("StrBtnStartInstall");
          this.TextButton_InstallQuabevan = GetTextFromRes("StrBtnInstallQuabevan");
          if (BraviRa.Model.BundleIsInstallAddonSk)
          {
            this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleAddonSkInstallVerifyReadyPage");
            this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageAddonSkInstallVerifyReadyPage");
            this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitAddonSkPage");
            this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitAddonSkPage");
          }
          else if (BraviRa.Model.BundleIsHotfix)
          {
            this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleHotfixInstallVerifyReadyPage");
            this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageHotfixInstallVerifyReadyPage");
            this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleHotfixInstallExitPage");
            this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageHotfixInstallExitPage");
          }
          else if (BraviRa.Model.BundleIsServicePack)
          {
            this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitlePatchInstallVerifyReadyPage");
            this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessagePatchInstallVerifyReadyPage");
            this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitPatchPage");
            this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPatchPage");
          }
          else
          {
            this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleInstallVerifyReadyPage");
            this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageInstallVerifyReadyPage");
            this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitPage");
            this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPage");
            // Only the full-install branch switches the install button to its update text for
            // InstallType.Update.
            if (InstallType == InstallType.Update)
              this.TextButton_InstallQuabevan = GetTextFromRes("StrBtnUpdateQuabevan");
          }
          this.TextTitle_InstallProgressPage = GetTextFromRes("StrTitleInstallProgressPage");
          this.TextMessage_InstallProgressPage = GetTextFromRes("StrMessageInstallProgressPage");
          this.TextThanks_InstallExitPage = GetTextFromRes("StrThanksInstallExitPage");
          break;
        // Modify and Repair do not set TextButton_InstallQuabevan, so it keeps the value from an
        // earlier Install rebuild, if any.
        case LaunchAction.Modify:
          this.TextButton_StartAction = GetTextFromRes("StrBtnStartModify");
          this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleModifyVerifyReadyPage");
          this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageModifyVerifyReadyPage");
          this.TextTitle_InstallProgressPage = GetTextFromRes("StrTitleModifyProgressPage");
          this.TextMessage_InstallProgressPage = GetTextFromRes("StrMessageModifyProgressPage");
          this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitPage");
          this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPage");
          this.TextThanks_InstallExitPage = GetTextFromRes("StrThanksInstallExitPage");
          break;
        case LaunchAction.Repair:
					this.TextButton_StartAction = GetTextFromRes("StrBtnStartRepair");
          this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleRepairVerifyReadyPage");
          this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageRepairVerifyReadyPage");
          this.TextTitle_InstallProgressPage = GetTextFromRes("StrTitleRepairProgressPage");
					this.TextMessage_InstallProgressPage = GetTextFromRes("StrMessageRepairProgressPage");
					this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitPage");
					this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPage");
					this.TextThanks_InstallExitPage = GetTextFromRes("StrThanksInstallExitPage");
					break;
				// Uninstall tests hotfix before add-on, the reverse of the Install branch, then
				// service pack, then the plain uninstall texts.
				case LaunchAction.Uninstall:
					this.TextButton_StartAction = GetTextFromRes("StrBtnStartUninstall");					
					if (BraviRa.Model.BundleIsHotfix)
					{
            this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleHotfixUninstallVerifyReadyPage");
            this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageHotfixUninstallVerifyReadyPage");
            this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleHotfixUninstallExitPage");
            this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageHotfixUninstallExitPage");
          }
          else if (BraviRa.Model.BundleIsInstallAddonSk)
					{
            this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleUninstallVerifyReadyAddonSkPage");
            this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageUninstallVerifyReadyAddonSkPage");
            this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleUninstallExitAddonSkPage");
            this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageUninstallExitAddonSkPage");
          }
					else if (BraviRa.Model.BundleIsServicePack)
					{
            this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleUninstallVerifyReadyPatchPage");
            this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageUninstallVerifyReadyPatchPage");
            this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleUninstallExitPatchPage");
            this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageUninstallExitPatchPage");
          }
					else
					{
            this.TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleUninstallVerifyReadyPage");
            this.TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageUninstallVerifyReadyPage");
            this.TextTitle_InstallExitPage = GetTextFromRes("StrTitleUninstallExitPage");
            this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPage");
          }					
					this.TextTitle_InstallProgressPage = GetTextFromRes("StrTitleUninstallProgressPage");
					this.TextMessage_InstallProgressPage = GetTextFromRes("StrMessageUninstallProgressPage");					
					this.TextThanks_InstallExitPage = GetTextFromRes("StrThanksUninstallExitPage");
					break;
				// Layout sets no start button text or thanks text; only the progress texts and
				// exit title change, with license-server layout choosing its own wording.
				case LaunchAction.Layout:
					this.TextTitle_InstallProgressPage = GetTextFromRes("StrTitleLayoutProgressPage");
					this.TextMessage_InstallProgressPage = (this.LayoutType == LayoutType.LayoutLicenseServer) ? GetTextFromRes("StrMessageLayoutLicenseServerProgressPage") : GetTextFromRes("StrMessageLayoutProgressPage");
          this.TextTitle_InstallExitPage = (this.LayoutType == LayoutType.LayoutLicenseServer) ? GetTextFromRes("StrTitleLayoutLicenseServerExitPage") : GetTextFromRes("StrTitleLayoutExitPage");
					break;
				// Unknown and any other action clear the exit title; StartCkSetupExecute uses
				// Unknown for the fatal error path.
				default:
					this.TextTitle_InstallExitPage = "";
          break;
			}

			// A required restart overrides the action-specific exit message and finish button; the
			// suffix is appended to the title only when a title exists.
			if (this.InstallationViewModel.IsRestartRequired)
			{
        if (!string.IsNullOrEmpty(this.TextTitle_InstallExitPage))
        {
          this.TextTitle_InstallExitPage = this.TextTitle_InstallExitPage + " - " + GetTextFromRes("StrTitleInstallExitPageRestart");
        }
        this.TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPageRestart");
        this.TextButton_Finish = GetTextFromRes("StrBtnRestartSystem");
        // Only turned on here, so once shown it stays visible for later rebuilds.
        this.IsVisibleBtn_CancelNoRestart = true;
      }

      // Example: installing a hotfix gives false here because BundleIsHotfix is set, even though
      // the action is Install.
      this.IsVisibleBtn_RunQuabevan = ((UserAction != LaunchAction.Uninstall) && (UserAction != LaunchAction.Layout)
                                    && !(BraviRa.Model.BundleIsServicePack) && !(BraviRa.Model.BundleIsHotfix));
      // The authorize button shows for every action except Uninstall and Layout.
      this.IsVisibleBtn_RunAuthorize = ((UserAction != LaunchAction.Uninstall) && !(UserAction == LaunchAction.Layout));
      // True only for Layout, since Layout already excludes Uninstall.
      this.IsVisibleBtn_OpenFolder = ((UserAction != LaunchAction.Uninstall) && (UserAction == LaunchAction.Layout));
      // Hidden for Layout and for any action while InstallType is Update.
      this.IsVisibleBtn_ShowInstalledModules = ((UserAction != LaunchAction.Layout) && !(InstallType == InstallType.Update));

			// The plain ready message shows only when neither the service-pack nor the add-on
			// hyperlink text is shown; for example a service-pack bundle shows the hyperlink and
			// hides the plain text.
			this.IsVisibleTextMessageHyp_InstallVerifyReadyPage = BraviRa.Model.BundleIsServicePack;
			this.IsVisibleTextMessageHypAddonSk_InstallVerifyReadyPage = BraviRa.Model.BundleIsInstallAddonSk;
			this.IsVisibleTextMessage_InstallVerifyReadyPage = !this.IsVisibleTextMessageHyp_InstallVerifyReadyPage && !this.IsVisibleTextMessageHypAddonSk_InstallVerifyReadyPage;

			this.IsVisibleTextMessageHyp_InstallExitPage = BraviRa.Model.BundleIsServicePack;
			this.IsVisibleTextMessageHypAddonSk_InstallExitPage = BraviRa.Model.BundleIsInstallAddonSk;

			// The fatal error page swaps to hyperlink text only for an add-on bundle whose state
			// is one of the two missing-prerequisite states; otherwise the plain message shows.
			this.IsVisibleTextMessageHyp_InstallFatalErrorPage = BraviRa.Model.BundleIsInstallAddonSk && (
				this.InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInstAddonSk_NoDetectedLangPackCz ||
				this.InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInstAddonSk_NoDetectedValidCkVersion);
			this.IsVisibleTextMessage_InstallFatalErrorPage = !this.IsVisibleTextMessageHyp_InstallFatalErrorPage;
		}

		/// <summary>
		/// Fills the file-name and link properties: the first three from resources, the patch
		/// entries from resources joined with a path, and the per-language link sets from fixed
		/// strings.
		/// </summary>
		public void SetHyperlinksProps()
    {
      this.HyperlinkFile_InstallationGuide = GetTextFromRes("FileName_InstallationGuide");
      this.HyperlinkFile_SysRequirements = GetTextFromRes("FileName_SystemRequirements");
      this.HyperlinkFile_LicenceAgreement = GetTextFromRes("FileName_LicenceAgreement");
      // An add-on bundle gets two different files and labels, one per language; other bundles
      // point both entries at the same patch file and label.
      this.HyperlinkFile_InstallationPatch = Switcher.CombinePathAssembly(GetTextFromRes(BraviRa.Model.BundleIsInstallAddonSk ? "FileName_InstallationAddonSkCz" : "FileName_InstallationPatch"));
      this.HyperlinkFile2_InstallationPatch = Switcher.CombinePathAssembly(GetTextFromRes(BraviRa.Model.BundleIsInstallAddonSk ? "FileName_InstallationAddonSkSk" : "FileName_InstallationPatch"));
      this.StrHyperlinkFile_InstallationPatch = GetTextFromRes(BraviRa.Model.BundleIsInstallAddonSk ? "StrHprlInstallationAddonSkCz" : "StrHprlInstallationPatch");
      this.StrHyperlinkFile2_InstallationPatch = GetTextFromRes(BraviRa.Model.BundleIsInstallAddonSk ? "StrHprlInstallationAddonSkSk" : "StrHprlInstallationPatch");

      // The SZDC bundle uses a different link for A1 and C1 in the Czech set; every other Czech
      // link is the same for both bundles.
      if (BraviRa.Model.BundleIsInstallSZDC)
        this.HyperlinkCK_A1_Cz = "https://www.youtube.com/watch?v=GWhES58V9DI";
      else
        this.HyperlinkCK_A1_Cz = "https://youtu.be/cehhskOH-zM";
      this.HyperlinkCK_A2_Cz = "http://www.vendor.example/cz/member/video/";
      this.HyperlinkCK_A3_Cz = "http://www.vendor.example/cz/member/events/";
      this.HyperlinkCK_B1_Cz = "http://www.vendor.example/cz/podpora.html";
      this.HyperlinkCK_B2_Cz = "http://helpdesk.vendor.example/";
      this.HyperlinkCK_B3_Cz = "http://www.portal.example/";
      this.HyperlinkCK_B4_Cz = "http://www.vendor.example/cz/member/files/";
      if (BraviRa.Model.BundleIsInstallSZDC)
        this.HyperlinkCK_C1_Cz = "http://files.vendor.example/CADKONplus/document/2020/Novinky%20QUABEVAN%2B%202020%20Edition.pdf";
      else
        this.HyperlinkCK_C1_Cz = "https://files.vendor.example/CADKONplus/document/2024/Novinky%20QUABEVAN%2B%202024.pdf";
      this.HyperlinkCK_C2_Cz = "http://www.vendor.example/cz/member/files/";

      this.HyperlinkCK_A1_En = "https://youtu.be/OxQ3_WB_4ek";
      this.HyperlinkCK_A2_En = "http://www.vendor.example/en/member/video/";
      this.HyperlinkCK_A3_En = ""; 
      this.HyperlinkCK_B1_En = "https://www.vendor.example/en/support.html";
      this.HyperlinkCK_B2_En = "http://helpdesk.vendor.example/en";
      this.HyperlinkCK_B3_En = "";
      this.HyperlinkCK_B4_En = "http://www.vendor.example/en/member/files/";
      this.HyperlinkCK_C1_En = "https://files.vendor.example/CADKONplus/document/2024/News%20QUABEVAN%2B%202024.pdf";
      this.HyperlinkCK_C2_En = "http://www.vendor.example/en/member/files/";

      this.HyperlinkCK_A1_Pl = "https://youtu.be/BGzOtMb_ieA";
      this.HyperlinkCK_A2_Pl = "http://www.vendor.example/pl/member/video/";
      this.HyperlinkCK_A3_Pl = "";
      this.HyperlinkCK_B1_Pl = "https://www.vendor.example/pl/support.html";
      this.HyperlinkCK_B2_Pl = "http://helpdesk.vendor.example/en";
      this.HyperlinkCK_B3_Pl = "";
      this.HyperlinkCK_B4_Pl = "http://www.vendor.example/pl/member/files/";
      this.HyperlinkCK_C1_Pl = "https://files.vendor.example/CADKONplus/document/2024/Nowosci%20QUABEVAN%2B%202024.pdf";
      this.HyperlinkCK_C2_Pl = "http://www.vendor.example/pl/member/files/";
    }

    /// <summary>
    /// Looks a string up in the page switcher's resources and expands engine variables in it; if
    /// the lookup or formatting throws, the key itself is returned, so a missing resource shows its
    /// key on screen.
    /// </summary>
    public string GetTextFromRes(string resourceKey)
    {
      try
      {
        // FindResource throws when the key is absent; the as-cast yields null for a resource that
        // is not a string.
        string textFromRes = Switcher.pageSwitcher.FindResource(resourceKey) as string;

        return BraviRa.Model.Engine.FormatString(textFromRes);
      }
      catch (Exception)
      {
        return resourceKey;
      }
    }

    #endregion

    #region Features Methods

    /// <summary>
    /// Loads check states from InstallationViewModel through the setters so notifications and side
    /// effects run; features are copied first, then languages.
    /// </summary>
    public void FeatureCheckedStateToUi()
    {
      this.IsCheckedState_CkBasic= this.InstallationViewModel.IsCheckedState_CkBasic;
      this.IsCheckedState_CkArch = this.InstallationViewModel.IsCheckedState_CkArch;
      this.IsCheckedState_CkMep = this.InstallationViewModel.IsCheckedState_CkMep;
      this.IsCheckedState_CkRc = this.InstallationViewModel.IsCheckedState_CkRc;
      // A false from the install model is ignored by the language setters, and a true runs
      // FeatureCheckedStateByLang, which can uncheck features copied just above, for example Mep
      // when En is true.
      this.IsCheckedState_LangCz = this.InstallationViewModel.IsCheckedState_LangCz;
      this.IsCheckedState_LangEn = this.InstallationViewModel.IsCheckedState_LangEn;
      this.IsCheckedState_LangPl = this.InstallationViewModel.IsCheckedState_LangPl;
      // Sk is copied last, and its setter does not recompute feature enablement, so that
      // enablement reflects the Sk value held when the Cz, En or Pl setter ran.
      this.IsCheckedState_LangSk = this.InstallationViewModel.IsCheckedState_LangSk;
    }

    /// <summary>
    /// Writes the UI check states back into InstallationViewModel; StartInstallCommand calls this
    /// first, before languages, modules and request states are derived.
    /// </summary>
    public void FeatureCheckedStateFromUi()
    {
      // Sk depends on Arch, so it is cleared before copying whenever Arch is unchecked.
      if (!IsCheckedState_CkArch)
      {
        this.IsCheckedState_LangSk = false;
      }
      this.InstallationViewModel.IsCheckedState_CkBasic = this.IsCheckedState_CkBasic;
      this.InstallationViewModel.IsCheckedState_CkArch = this.IsCheckedState_CkArch;
      this.InstallationViewModel.IsCheckedState_CkMep = this.IsCheckedState_CkMep;
      this.InstallationViewModel.IsCheckedState_CkRc = this.IsCheckedState_CkRc;
      this.InstallationViewModel.IsCheckedState_LangCz = this.IsCheckedState_LangCz;
      this.InstallationViewModel.IsCheckedState_LangEn = this.IsCheckedState_LangEn;
      this.InstallationViewModel.IsCheckedState_LangPl = this.IsCheckedState_LangPl;
      this.InstallationViewModel.IsCheckedState_LangSk = this.IsCheckedState_LangSk;
    }

    /// <summary>
    /// Applies the language rules to features: En or Pl clears Sk, each feature is enabled only for
    /// allowed languages, and a feature left without an allowed language is unchecked.
    /// </summary>
    public void FeatureCheckedStateByLang()
    {
      if (IsCheckedState_LangEn || IsCheckedState_LangPl)
      {
        IsCheckedState_LangSk = false;
      }
      // Example with only En checked: Arch enabled, Mep disabled because it needs Cz or Sk, Rc
      // enabled.
      this.IsEnabled_CkArch = IsCheckedState_LangCz || IsCheckedState_LangEn || IsCheckedState_LangPl || IsCheckedState_LangSk;
      this.IsEnabled_CkMep = IsCheckedState_LangCz || IsCheckedState_LangSk;
      this.IsEnabled_CkRc = IsCheckedState_LangCz || IsCheckedState_LangEn || IsCheckedState_LangPl;
      if (!IsCheckedState_LangCz && !IsCheckedState_LangEn && !IsCheckedState_LangPl)
      {
        // The setter is called only when the flag is true, so no notifications fire for features
        // that are already unchecked.
        if (IsCheckedState_CkArch) IsCheckedState_CkArch = false;
      }
      // Mep is unchecked whenever Cz is not checked, even when Sk is checked and Mep stays
      // enabled.
      if (!IsCheckedState_LangCz)
      {
         if (IsCheckedState_CkMep) IsCheckedState_CkMep = false;
      }
      if (!IsCheckedState_LangCz && !IsCheckedState_LangEn && !IsCheckedState_LangPl)
      {
        if (IsCheckedState_CkRc) IsCheckedState_CkRc = false;
      }
    }

    /// <summary>
    /// Called from every feature setter; the library button is enabled when Arch or Mep is checked,
    /// and NextExecute reads that flag.
    /// </summary>
    public void OnFeatureCheckedState()
    {
      this.IsEnabled_BtnLibrary = IsCheckedState_CkArch || IsCheckedState_CkMep;
    }

    /// <summary>
    /// Resets the library folder and type to defaults for the checked language, writing the model
    /// directly so no LibraryDirectory or LibraryType change is raised here.
    /// </summary>
    public void SetLibraryPathToDefault()
    {
      string langDirName = "";
      // Later checks override earlier ones, so Cz plus Sk gives "Sk"; with no language checked an
      // empty name is passed on.
      if (IsCheckedState_LangCz) { langDirName = "Cs"; }
      if (IsCheckedState_LangEn) { langDirName = "En"; }
      if (IsCheckedState_LangPl) { langDirName = "Pl"; }
      if (IsCheckedState_LangSk) { langDirName = "Sk"; }
      BraviRa.Model.LibraryDirectory = this.InstallationViewModel.GetDefaultLibraryPathByLangDirName(langDirName);
      // Stores the enum member's name as a string, which is the form LibraryType holds.
      BraviRa.Model.LibraryType = Model.LibraryTypes.LibDefault.ToString();
    }

    #endregion

    #region Commands

    /// <summary>
    /// Every command follows the same lazy pattern; RelayCommand built without a can-execute
    /// delegate reports that it can always run.
    /// </summary>
    public RelayCommand BackCommand
    {
      get
      {
        if (null == this.backCommand)
        {
          this.backCommand = new RelayCommand(() =>
          {
            this.BackExecute();
          });
        }
        return this.backCommand;
      }
    }

    public RelayCommand NextCommand
    {
      get
      {
        if (null == this.nextCommand)
        {
          this.nextCommand = new RelayCommand(() =>
          {
            this.NextExecute();
          });
        }
        return this.nextCommand;
      }
    }

    /// <summary>
    /// Bound to the start button; runs the state checks in StartCkSetupExecute.
    /// </summary>
    public RelayCommand StartCkSetupCommand
    {
      get
      {
        if (null == this.startCkSetupCommand)
        {
          this.startCkSetupCommand = new RelayCommand(() =>
          {
            this.StartCkSetupExecute();
          });
        }
        return this.startCkSetupCommand;
      }
    }

    /// <summary>
    /// Routes through ExitExecute, which either flags Waiting or asks before shutting down.
    /// </summary>
    public RelayCommand ExitCommand
    {
      get
      {
        if (null == this.exitCommand)
        {
          this.exitCommand = new RelayCommand(() =>
          {
            this.ExitExecute();
          });
        }
        return this.exitCommand;
      }
    }

    public RelayCommand MinimizeCommand
    {
      get
      {
        if (null == this.minimizeCommand)
        {
          this.minimizeCommand = new RelayCommand(() =>
          {
            // Minimizes the bootstrapper view window directly, without touching the wizard state.
            BraviRa.View.WindowState = WindowState.Minimized;
          });
        }
        return this.minimizeCommand;
      }
    }

    public RelayCommand EndCommand
    {
      get
      {
        if (null == this.endCommand)
        {
          this.endCommand = new RelayCommand(() =>
          {
            this.EndExecute();
          });
        }
        return this.endCommand;
      }
    }

		public RelayCommand EndCommandNoRestart
		{
			get
			{
				if (null == this.endCommandNoRestart)
				{
					this.endCommandNoRestart = new RelayCommand(() =>
					{
						this.EndExecuteNoRestart();
					});
				}
				return this.endCommandNoRestart;
			}
		}

    /// <summary>
    /// Copies the UI choices into the install model, derives language, modules and request states
    /// in that order, then plans the current UserAction.
    /// </summary>
    public RelayCommand StartInstallCommand
    {
      get
      {
        if (null == this.startInstallCommand)
        {
          this.startInstallCommand = new RelayCommand(() =>
          {
            this.FeatureCheckedStateFromUi();
            this.InstallationViewModel.SetCkLanguageFromCheckedState();
            this.InstallationViewModel.SetModulesFromCheckedState();
            // Request states are saved before BraviRa.Plan runs so planning sees the chosen
            // features.
            this.InstallationViewModel.SaveCheckFeaturesToRequestState();
            // Modify, or a fresh install where another version is present, marks the planned
            // action as Cache; that choice is logged before planning.
            if ((this.UserAction == LaunchAction.Modify) ||
                (BraviRa.Model.Command.Action == LaunchAction.Install && this.InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInst_ReadyToInstall && BraviRa.Model.IsOtherVerIcadInstalled))
            {
              BraviRa.Model.ActualPlannedAction = Model.ActualLaunchAction.Cache;
              BraviRa.Log(LogLevel.Verbose, "Set ActualPlannedAction = " + BraviRa.Model.ActualPlannedAction.ToString());
            }
            // Plans with the view model's UserAction, while the condition above also checks the
            // launch command's own action.
            BraviRa.Plan(UserAction);
          });
        }
        return this.startInstallCommand;
      }
    }

    /// <summary>
    /// Switches to Modify: UserAction is set first so texts update, then the sequence is replaced
    /// by a copy of the SZDC or standard modify sequence and navigation advances within it.
    /// </summary>
    public RelayCommand InstallModifyCommand
    {
      get
      {
        if (null == this.installModifyCommand)
        {
          this.installModifyCommand = new RelayCommand(() =>
          {
            this.UserAction = LaunchAction.Modify;

            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(BraviRa.Model.BundleIsInstallSZDC ? Switcher.SequenceModifySZDC : Switcher.SequenceModify);
            // The next page is looked up in the new sequence using the current page name.
            Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
          });
        }
        return this.installModifyCommand;
      }
    }

    /// <summary>
    /// Same pattern as InstallModifyCommand with the repair sequence.
    /// </summary>
    public RelayCommand InstallRepairCommand
    {
      get
      {
        if (null == this.installRepairCommand)
        {
          this.installRepairCommand = new RelayCommand(() =>
          {
            this.UserAction = LaunchAction.Repair;

            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceRepair);
            Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
          });
        }
        return this.installRepairCommand;
      }
    }

    /// <summary>
    /// Same pattern with the uninstall sequence; UserAction Uninstall also hides the run and
    /// authorize buttons.
    /// </summary>
    public RelayCommand InstallRemoveCommand
    {
      get
      {
        if (null == this.installRemoveCommand)
        {
          this.installRemoveCommand = new RelayCommand(() =>
          {
            this.UserAction = LaunchAction.Uninstall;

            Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceUninstall);
            Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
          });
        }
        return this.installRemoveCommand;
      }
    }

    /// <summary>
    /// Plans a license-server layout; any exception is caught and discarded, so a failure leaves
    /// the page unchanged.
    /// </summary>
    public RelayCommand RunLayoutLicenseServerModeCommand
    {
      get
      {
        if (null == this.runLayoutLicenseServerModeCommand)
        {
          this.runLayoutLicenseServerModeCommand = new RelayCommand(() =>
          {
            try
            {
              BraviRa.PlanLayout(LayoutType.LayoutLicenseServer);
            }
            catch
            {

            }
          });
        }
        return this.runLayoutLicenseServerModeCommand;
      }
    }

		/// <summary>
		/// Plans a full layout; exceptions are discarded in the same way.
		/// </summary>
		public RelayCommand RunLayoutModeCommand
		{
			get
			{
				if (null == this.runLayoutModeCommand)
				{
					this.runLayoutModeCommand = new RelayCommand(() =>
					{
						try
						{
              BraviRa.PlanLayout(LayoutType.LayoutFull);
						}
						catch
						{

						}
					});
				}
				return this.runLayoutModeCommand;
			}
		}

    /// <summary>
    /// Starts the 2D program when Basic, Arch or Mep is checked and the Rc program when Rc is
    /// checked, so both can start; a throw from the first start skips the second.
    /// </summary>
    public RelayCommand RunQuabevanCommand
    {
      get
      {
        if (null == this.runQuabevanCommand)
        {
          this.runQuabevanCommand = new RelayCommand(() =>
          {
            try
            {
              bool boolRun2D = this.IsCheckedState_CkBasic || this.IsCheckedState_CkArch || this.IsCheckedState_CkMep;
              bool boolRunRc = this.IsCheckedState_CkRc;
              if (boolRun2D)
              {
                // The path is the formatted install directory, the matching subfolder from the
                // model and a fixed executable name.
                string fullEXEName = Path.Combine(BraviRa.Model.Engine.FormatString(BraviRa.Model.InstallDirectory),
                                                  BraviRa.Model.InstallCkSubFolder, "Quabevan2D.exe");
                Process.Start( new ProcessStartInfo(fullEXEName));
              }
              if (boolRunRc)
              {
                string fullEXEName = Path.Combine(BraviRa.Model.Engine.FormatString(BraviRa.Model.InstallDirectory),
                                                  BraviRa.Model.InstallRcSubFolder, "QuabevanRC.exe");
                Process.Start(new ProcessStartInfo(fullEXEName));
              }
            }
            catch
            {

            }
          });
        }
        return this.runQuabevanCommand;
      }
    }

    /// <summary>
    /// Builds the utility path from the engine's CommonFilesFolder variable plus a fixed subfolder
    /// and file name; any failure to start it is discarded.
    /// </summary>
    public RelayCommand RunAuthorizeCommand
    {
      get
      {
        if (null == this.runAuthorizeCommand)
        {
          this.runAuthorizeCommand = new RelayCommand(() =>
          {
            try
            {
              var commonFilesFolder = BraviRa.Model.Engine.StringVariables["CommonFilesFolder"];
              var licFusionFolder = Path.Combine(commonFilesFolder, "Welvidex", "LicenseUtility.exe");
              Process.Start(new ProcessStartInfo(licFusionFolder));
            }
            catch
            {

            }
          });
        }
        return this.runAuthorizeCommand;
      }
    }

    /// <summary>
    /// Opens the layout folder only for a Layout action and only when that folder exists, by
    /// passing the directory path to Process.Start.
    /// </summary>
    public RelayCommand OpenFolderCommand
    {
      get
      {
        if (null == this.openFolderCommand)
        {
          this.openFolderCommand = new RelayCommand(() =>
          {
            try
            {
              if (this.UserAction == LaunchAction.Layout)
              {
                if (Directory.Exists(BraviRa.Model.LayoutDirectory))
                {
                  Process.Start(BraviRa.Model.LayoutDirectory);
                }
              }
            }
            catch
            {

            }
          });
        }
        return this.openFolderCommand;
      }
    }

    /// <summary>
    /// Opens the install folder picker through DirChangeExecute.
    /// </summary>
    public RelayCommand DirChangeCommand
    {
      get
      {
        if (null == this.dirChangeCommand)
        {
          this.dirChangeCommand = new RelayCommand(() =>
          {
            this.DirChangeExecute();
          });
        }
        return this.dirChangeCommand;
      }
    }

    /// <summary>
    /// Opens the library folder picker through DirLibraryChangeExecute.
    /// </summary>
    public RelayCommand DirLibraryChangeCommand
    {
      get
      {
        if (null == this.dirLibraryChangeCommand)
        {
          this.dirLibraryChangeCommand = new RelayCommand(() =>
          {
            this.DirLibraryChangeExecute();
          });
        }
        return this.dirLibraryChangeCommand;
      }
    }

    /// <summary>
    /// Inserts the library page when it is not already next, then moves to it.
    /// </summary>
    public RelayCommand InstallLibraryPageCommand
    {
      get
      {
        if (null == this.installLibraryPageCommand)
        {
          this.installLibraryPageCommand = new RelayCommand(() =>
          {
            this.InstallLibraryPageExecute();
          });
        }
        return this.installLibraryPageCommand;
      }
    }

    #endregion Commands
  }
}
