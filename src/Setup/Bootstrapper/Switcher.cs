using System;
using System.Collections.Generic;
using System.Linq;
using Setup.Bootstrapper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Reflection;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using Microsoft.Tools.WindowsInstallerXml;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.IO;
using System.Windows.Markup;
using System.Windows.Documents;
using Setup.Bootstrapper.Views;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Holds the page sequences, creates and shows wizard pages in the MainWindow, and handles the
    /// UI language and paths next to this assembly.
    /// </summary>
    public static class Switcher
    {
        /// <summary>
        /// Enumeration of all pages in wizard
        /// </summary>
        public enum PageName
        {
            NoPage = 0,
            EmptyPage = 1,
            EmptyPageFull = 2,
            InstallStartPage,
            InstallWelcomePage,
            InstallLicensePage,
            InstallFeaturesPage,
            InstallLanguagesPage,
            InstallDirPage,
            InstallLibraryPage,
            InstallVerifyReadyPage,
            InstallProgressPage,
            InstallAuthorizePage,
            InstallExitPage,
            InstallExitPatchPage,
            InstallMaintenanceWelcomePage,
            InstallMaintenanceTypePage,
            InstallYesNoPage,
            InstallFatalErrorPage,
            InstallRestartRequiredPage
        }

        #region sequence of pages

        /// <summary>
        /// sequence of pages for installation
        /// </summary>
        public static List<PageName> SequenceInstall = new List<PageName>
        {
            Switcher.PageName.InstallStartPage, 
            Switcher.PageName.InstallLicensePage, 
            Switcher.PageName.InstallLanguagesPage, 
            Switcher.PageName.InstallFeaturesPage, 
            Switcher.PageName.InstallDirPage, 
            Switcher.PageName.InstallVerifyReadyPage 
        };

        /// <summary>
        /// sequence of pages for update
        /// </summary>
        public static List<PageName> SequenceUpdate = new List<PageName>
        {
            Switcher.PageName.InstallStartPage, 
            Switcher.PageName.InstallVerifyReadyPage 
        };

        /// <summary>
        /// sequence of pages for upgrading Hotfix
        /// </summary>
        public static List<PageName> SequenceUpgradeHotfix = new List<PageName>
        {
            Switcher.PageName.InstallVerifyReadyPage      
        };
        /// <summary>
        /// sequence of pages for running AddonSk installation - now only from main bundle
        /// </summary>
        public static List<PageName> SequenceInstallAddonSk = new List<PageName>
        {
            Switcher.PageName.InstallVerifyReadyPage      
        };
        /// <summary>
        /// sequence of pages for installing SZDC
        /// </summary>
        public static List<PageName> SequenceInstallSZDC = new List<PageName>
        {
            Switcher.PageName.InstallStartPage, 
            Switcher.PageName.InstallLicensePage, 
            Switcher.PageName.InstallDirPage, 
            Switcher.PageName.InstallVerifyReadyPage 
        };
        /// <summary>
        /// Sequence of pages for modifying installation
        /// </summary>
        public static List<PageName> SequenceModify = new List<PageName>
        { 
            Switcher.PageName.InstallMaintenanceTypePage, 
            Switcher.PageName.InstallLanguagesPage,
            Switcher.PageName.InstallFeaturesPage, 
            Switcher.PageName.InstallVerifyReadyPage 
        };
        /// <summary>
        /// Sequence of pages for SZDC modifying installation
        /// </summary>
        public static List<PageName> SequenceModifySZDC = new List<PageName>
        { 
            Switcher.PageName.InstallMaintenanceTypePage,
            Switcher.PageName.InstallVerifyReadyPage 
        };
        /// <summary>
        /// Sequence of pages for repairing installation
        /// </summary>
        public static List<PageName> SequenceRepair = new List<PageName>
        { 
            Switcher.PageName.InstallMaintenanceTypePage, 
            Switcher.PageName.InstallVerifyReadyPage 
        };
        /// <summary>
        /// Sequence of pages for uninstalling
        /// </summary>
        public static List<PageName> SequenceUninstall = new List<PageName>
        { 
            Switcher.PageName.InstallMaintenanceTypePage, 
            Switcher.PageName.InstallVerifyReadyPage
        };

        /// <summary>
        /// Sequence of pages for uninstalling
        /// </summary>
        public static List<PageName> SequenceUninstallNoBack = new List<PageName>
        { 
            Switcher.PageName.InstallVerifyReadyPage
        };

        /// <summary>
        /// Sequence of pages for another task
        /// </summary>
        public static List<PageName> SequenceMaintenance = new List<PageName>
        { 
            Switcher.PageName.InstallMaintenanceTypePage
        };

        /// <summary>
        /// Sequence of pages after complete installation
        /// </summary>
        public static List<PageName> SequenceAfterInstall = new List<PageName>
        { 
            Switcher.PageName.InstallExitPage
        };
        /// <summary>
        /// Sequence of pages after complete hotfix installation
        /// </summary>
        public static List<PageName> SequenceAfterInstallPatch = new List<PageName>
        { 
            Switcher.PageName.InstallExitPatchPage
        };
        /// <summary>
        /// Sequence of pages after complete modification
        /// </summary>
        public static List<PageName> SequenceAfterModify = new List<PageName>
        { 
            Switcher.PageName.InstallExitPage
        };

        /// <summary>
        /// Sequence of pages after complete repairing
        /// </summary>
        public static List<PageName> SequenceAfterRepair = new List<PageName>
        { 
            Switcher.PageName.InstallExitPage
        };

        /// <summary>
        /// Sequence of pages after complete uninstalling
        /// </summary>
        public static List<PageName> SequenceAfterUninstall = new List<PageName>
        { 
            Switcher.PageName.InstallExitPage
        };

        /// <summary>
        /// Sequence of pages when fatal error appears
        /// </summary>
        public static List<PageName> SequenceFatalError = new List<PageName>
        { 
            Switcher.PageName.InstallFatalErrorPage
        };

        /// <summary>
        /// Sequence of pages when restart is required
        /// </summary>
        public static List<PageName> SequenceRestartRequired = new List<PageName>
        { 
            Switcher.PageName.InstallRestartRequiredPage
        };

        #endregion      

        /// <summary>
        /// Subframe which plays role of page template
        /// </summary>
        public static MainWindow pageSwitcher = null;

        /// <summary>
        /// Page which is the actual displayed view
        /// </summary>
        [DefaultValue(null)]
        public static UserControl ActualPage { get; private set; }

        /// <summary>
        /// Page which is the actual displayed view - but called from the general point of interest (from the other threads)
        /// </summary>
        public static PageName ActualPageName
        {
            get { return _actualPageName;}
            set {
                // Goes through Switch, so a name without a page, such as NoPage, leaves both the
                // shown page and the stored name unchanged.
                Switch(value);
        }
        }
        private static PageName _actualPageName = PageName.NoPage;

        /// <summary>
        /// Sequence of pages which is shown now
        /// </summary>
        [DefaultValue(null)]
        public static List<PageName> ActualSequenceOfPages { get; set; }

        /// <summary>
        /// Navigates the page template to the page given
        /// </summary>
        /// <param name="newPage"></param>
        private static void Switch(UserControl newPage)
        {
            // pageSwitcher is null until assigned, so it must be set before any page switch.
            pageSwitcher.Navigate(newPage);
        }

        /// <summary>
        /// Navigates the page template to the page given with the state
        /// </summary>
        /// <param name="newPage"></param>
        /// <param name="state"></param>
        private static void Switch(UserControl newPage, object state)
        {
            pageSwitcher.Navigate(newPage, state);
        }

        /// <summary>
        /// Creates the page by its name and shows it
        /// </summary>
        /// <param name="newPageName"></param>
        public static void Switch(PageName newPageName)
        {
            UserControl newPage = null;

            // NoPage, and any name without a case, leave newPage null, so nothing below runs and
            // the current page stays.
            switch (newPageName)
            {
                case PageName.EmptyPage:
                    newPage = new EmptyPage();
                    break;
                case PageName.EmptyPageFull:
                    newPage = new EmptyPageFull();
                    break;
                case PageName.InstallStartPage:
                    newPage = new InstallStartPage();
                    break;
                case PageName.InstallWelcomePage:
                    newPage = new InstallWelcomePage();
                    break;
                case PageName.InstallLicensePage:
                    newPage = new InstallLicensePage();
                    break;
                case PageName.InstallFeaturesPage:
                    newPage = new InstallFeaturesPage();
                    break;
                case PageName.InstallLanguagesPage:
                    newPage = new InstallLanguagesPage();
                    break;
                case PageName.InstallDirPage:
                    newPage = new InstallDirPage();
                    break;
                case PageName.InstallLibraryPage:
                    newPage = new InstallLibraryPage();
                    break;
                case PageName.InstallVerifyReadyPage:
                    newPage = new InstallVerifyReadyPage();
                    break;
                case PageName.InstallProgressPage:
                    newPage = new InstallProgressPage();
                    break;
                case PageName.InstallExitPage:
                    // String cases are exact and case-sensitive: only "sk-sk" in this casing joins
                    // Czech, so "sk-SK" gets the English page. The SZDC variant exists only for
                    // Czech.
                    switch (BraviRa.Model.CkLanguageUi)
                    {
                        case "cs-CZ":
                        case "sk-sk":
                            if (BraviRa.Model.BundleIsInstallSZDC)
                                newPage = new InstallExitPageSzdcCz();
                            else
                                newPage = new InstallExitPageCz();
                            break;
                        case "pl-PL":
                            newPage = new InstallExitPagePl();
                            break;
                        default:
                            newPage = new InstallExitPageEn();
                            break;
                    }
                    break;
                case PageName.InstallExitPatchPage:
                    // Same language rule as the exit page: exact casing, SZDC variant only for
                    // Czech, English otherwise.
                    switch (BraviRa.Model.CkLanguageUi)
                    {
                        case "cs-CZ":
                        case "sk-sk":
                            if (BraviRa.Model.BundleIsInstallSZDC)
                                newPage = new InstallExitPatchPageSzdcCz();
                            else
                                newPage = new InstallExitPatchPageCz();
                            break;
                        case "pl-PL":
                            newPage = new InstallExitPatchPagePl();
                            break;
                        default:
                            newPage = new InstallExitPatchPageEn();
                            break;
                    }
                    break;
                case PageName.InstallMaintenanceWelcomePage:
                    newPage = new InstallMaintenanceWelcomePage();
                    break;
                case PageName.InstallMaintenanceTypePage:
                    // Same language rule as the exit page: exact casing, SZDC variant only for
                    // Czech, English otherwise.
                    switch (BraviRa.Model.CkLanguageUi)
                    {
                        case "cs-CZ":
                        case "sk-sk":
                            if (BraviRa.Model.BundleIsInstallSZDC)
                                newPage = new InstallMaintenanceTypePageSzdcCz();
                            else
                                newPage = new InstallMaintenanceTypePageCz();
                            break;
                        case "pl-PL":
                            newPage = new InstallMaintenanceTypePagePl();
                            break;
                        default:
                            newPage = new InstallMaintenanceTypePageEn();
                            break;
                    }
                    break;
                case PageName.InstallFatalErrorPage:
                    newPage = new InstallFatalErrorPage();
                    break;
                case PageName.InstallRestartRequiredPage:
                    newPage = new InstallRestartRequiredPage();
                    break;
            }

            if (newPage != null)
            {
                ISwitchable switchable = newPage as ISwitchable;
                if (switchable != null)
                {
                    switchable.UtilizeState(null);
                }

                Switch(newPage);
                ActualPage = newPage;
                // Recorded only after Navigate returns. If Navigate throws, ActualPage and the
                // name keep the previous page.
                _actualPageName = newPageName;
                // Button state comes from ActualSequenceOfPages, so the sequence must be set
                // before switching. With no sequence, both buttons are disabled.
                SetBackNextButtonEnable(newPageName);
            }
        }

        /// <summary>
        /// Get first page in actual sequence of pages
        /// </summary>
        /// <returns></returns>
        public static Switcher.PageName GetFirstPageName()
        {
            // Gives NoPage for a missing or empty sequence, and Switch(NoPage) shows nothing.
            if (ActualSequenceOfPages != null && ActualSequenceOfPages.Count>0 )
                return ActualSequenceOfPages[0];

            return PageName.NoPage;
        }

        /// <summary>
        /// Helper function - get one page before the page given
        /// </summary>
        /// <param name="actualPageName"></param>
        /// <returns></returns>
        public static PageName GetBackPageName(PageName actualPageName)
        {
            PageName backPage = PageName.NoPage;
            if (ActualSequenceOfPages != null)
            {
                int indActual = ActualSequenceOfPages.IndexOf(actualPageName);
                // The first page, and a page not in the sequence (IndexOf gives -1), both give
                // NoPage.
                if (indActual > 0)
                {
                    backPage = ActualSequenceOfPages[indActual - 1];
                }
            }
            return backPage;
        }

        /// <summary>
        /// Helper function - get one page after the page given
        /// </summary>
        /// <param name="actualPageName"></param>
        /// <returns></returns>
        public static PageName GetNextPageName(PageName actualPageName)
        {
            PageName nextPage = PageName.NoPage;
            if (ActualSequenceOfPages != null)
            {
                int indActual = ActualSequenceOfPages.IndexOf(actualPageName);
                // A page not in the sequence gives -1, so its next page is the first page of the
                // sequence. Example: in SequenceUpdate, next of InstallStartPage is
                // InstallVerifyReadyPage, and next of InstallVerifyReadyPage is NoPage.
                if (indActual < ( ActualSequenceOfPages.Count - 1))
                {
                    nextPage = ActualSequenceOfPages[indActual + 1];
                }
            }
            return nextPage;

        }

        /// <summary>
        /// Sets Enable buttons for back and next according to the page name given
        /// </summary>
        public static void SetBackNextButtonEnable(PageName actualPageName)
        {
            // Example: on InstallStartPage in SequenceInstall, Back is off and Next is on.
            // Single-page sequences leave both off.
            BraviRa.MainViewModel.IsButtonBackEnable = GetBackPageName(actualPageName) != PageName.NoPage;
            BraviRa.MainViewModel.IsButtonNextEnable = GetNextPageName(actualPageName) != PageName.NoPage;
        }

        /// <summary>
        /// Sets the language of the exe process.
        /// Necessary because exe resize process while language changes (it depends on text width)
        /// </summary>
        public static string UserUiLanguage { get; set; } 

        /// <summary>
        /// Gets the system language. Slovak is shown as czech.
        /// </summary>
        /// <returns></returns>
        public static String GetSystemLanguage()
        {
            String systemLngResult = "";

            // The match is exact and case-sensitive against CurrentUICulture.Name, for example
            // "cs-CZ".
            foreach (String lang in InstallDefine.supportLanguages)
            {
                if (lang.Equals(System.Globalization.CultureInfo.CurrentUICulture.Name))
                {
                    systemLngResult = System.Globalization.CultureInfo.CurrentUICulture.Name;
                    break;
                }
            }

            // Skip sk-sk/sk to cz-cs
            if (String.Equals(System.Globalization.CultureInfo.CurrentUICulture.Name, "sk-SK") || 
                String.Equals(System.Globalization.CultureInfo.CurrentUICulture.Name, "sk"))
            {
                // Slovak maps to Czech even when it is not in supportLanguages, so this method
                // never returns "sk-sk".
                systemLngResult = "cs-CZ";
            }

            // Falls back to English when no supported language matched.
            if (String.IsNullOrEmpty(systemLngResult))
            {
                // nothing found - force to 1033
                systemLngResult = "en-US";
            }

            // Aded Addon 2017
            if (BraviRa.Model.BundleIsInstallAddonSk)
            {
                // Applied last, so the AddonSk bundle always gets Czech, whatever the system
                // language.
                systemLngResult = "cs-CZ";
            }

            return systemLngResult;
        }

        /// <summary>
        /// Changes the language for four resource dictionary in mainframe and dynamicly loaded page
        /// </summary>
        /// <param name="language"></param>
        /// <param name="pageView"></param>
        public static void ChangeLanguage(String language, UserControl pageView)
        {
            try
            {
                ResourceDictionary dict = new ResourceDictionary();

                // Only three dictionaries exist. Any other language, including other casings of
                // Slovak, loads English.
                switch (language)
                {
                    case "cs-CZ" :
                    case "sk-sk":
                        dict.Source = new Uri("pack://application:,,,/BraviRa;component/Resources\\Lang." + "cs-CZ" + ".xaml", UriKind.Absolute);
                        break;
                    case "pl-PL":
                        dict.Source = new Uri("pack://application:,,,/BraviRa;component/Resources\\Lang." + "pl-PL" + ".xaml", UriKind.Absolute);
                        break;
                    default:
                        dict.Source = new Uri("pack://application:,,,/BraviRa;component/Resources\\Lang." + "en-US" + ".xaml", UriKind.Absolute);
                        break;
                }

                // Stores the argument as given, not the dictionary chosen: "de-DE" is stored while
                // English loads. It is set after Source, so a failing URI leaves the previous
                // value.
                Switcher.UserUiLanguage = language;

                // mainframe
                if (Switcher.pageSwitcher != null)
                {
                    // Dictionaries are appended on every call. Among merged dictionaries the one
                    // added last wins a key lookup, so the newest language is the one shown.
                    Switcher.pageSwitcher.Resources.MergedDictionaries.Add(dict);
                }

                // actual page
                if (pageView != null)
                {
                    pageView.Resources.MergedDictionaries.Add(dict);
                    
                    // dynamickej resource pro ControlChangeLang
                    ISwitchable switchable = pageView as ISwitchable;
                    if (switchable != null )
                    {
                        if ( switchable.ControlChangeLangArea != null)
                            switchable.ControlChangeLangArea.Resources.MergedDictionaries.Add(dict);

                        if ( switchable.ControlNavigateArea != null)
                            switchable.ControlNavigateArea.Resources.MergedDictionaries.Add(dict);
                    }
                }
                
                // change the display text variables
                BraviRa.MainViewModel.SetTextPropsByUserAction(BraviRa.MainViewModel.UserAction);
                // Text properties are refreshed after the merge, so they read strings from the new
                // dictionary.
                BraviRa.MainViewModel.SetHyperlinksProps();

            }
            catch (ArgumentNullException ex)
            {
                // Errors are logged and swallowed, and the dictionaries merged earlier stay in
                // effect.
                BraviRa.Log(LogLevel.Error, "ArgumentNullException - ChangeLanguage >> " + ex.Message);
            }
            catch (UriFormatException ex)
            {
                BraviRa.Log(LogLevel.Error, "UriFormatException - ChangeLanguage >> " + ex.Message);
            }
            catch (Exception ex)
            {
                BraviRa.Log(LogLevel.Error, "Exception - ChangeLanguage >> " + ex.Message);
            }

        }


        /// <summary>
        /// Convert the CultureInfo (like en-US, sk-SK or cs-CZ) to LangName (En, Sk or Cs)
        /// </summary>
        static public String GetLangSubdir(String language)
        {

            String LangSubdir = "";
            // Exact, case-sensitive match: only "sk-sk" gives Sk, while "sk-SK" gives En. Czech
            // and Slovak share one dictionary in ChangeLanguage but get separate subdirectories
            // here.
            switch (language)
            {
                case "cs-CZ":
                    LangSubdir = "Cs";
                    break;
                case "pl-PL":
                    LangSubdir = "Pl";
                    break;
                case "sk-sk":
                    LangSubdir = "Sk";
                    break;
                default:
                    LangSubdir = "En";
                    break;
            }


            return LangSubdir;
        }

        /// <summary>
        /// Gets the full path of the licence agreement file named in the language resources
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        static public String GetLicenceFile(String language)
        {
            // CodeBase is a file URI; LocalPath turns it into a plain path so GetDirectoryName can
            // take the folder of this assembly.
            String execDirPath = System.IO.Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            // The file name comes from the language dictionary merged into the main window, so the
            // path follows the last ChangeLanguage call. A missing key throws in FindResource; a
            // non-string value becomes null and Path.Combine throws.
            string licenceFileName = (Switcher.pageSwitcher.FindResource("FileName_LicenceAgreementHtm") as string);
            string licFullPath = System.IO.Path.Combine(execDirPath, licenceFileName);

            return licFullPath;
        }

        /// <summary>
        ///  Combine str path of bootstraper with file name
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        static public String CombinePathAssembly(String fileName)
        {
            String execPath = System.IO.Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            String fullPath = System.IO.Path.Combine(execPath, fileName);

            return string.Format("file://{0}", fullPath);
        }

        /// <summary>
        /// Helper function - select by the tag to combobox, when held in resource
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="tag"></param>
        static public void SelectByTag(this ComboBox comboBox, string tag)
        {
            // Every item must be a ComboBoxItem with a non-null Tag, or the cast or Equals throws.
            // The first match is selected, and no match leaves the selection unchanged.
            foreach (ComboBoxItem item in comboBox.Items)
            {
                if (item.Tag.Equals(tag))
                {
                    comboBox.SelectedItem = item;
                    break;
                }
            }
        }
    }
}
