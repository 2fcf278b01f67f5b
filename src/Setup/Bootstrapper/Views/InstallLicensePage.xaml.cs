/*
 * A switchable page that shows a licence file in webBrowser. UtilizeState points the language
 * area's ParentPageView here, selects Switcher.UserUiLanguage in cbLanguage, then loads that
 * language's file; ChangeLanguage loads the file for the language it is given.
 */
namespace Setup.Bootstrapper.Views
{
    using System;
    using System.Windows.Controls;

    public partial class InstallLicensePage : UserControl, ISwitchable
    {
        public InstallLicensePage()
        {
            InitializeComponent();
        }

        public ChangeLangArea ControlChangeLangArea
        {
            get { return ChangeLangArea; }
        }

        public NavigateArea ControlNavigateArea
        {
            get { return NavigateArea; }
        }

        public void UtilizeState(object state)
        {
            ChangeLangArea.ParentPageView = this;
            Switcher.SelectByTag(
                ChangeLangArea.cbLanguage,
                Switcher.UserUiLanguage);
            // new Uri needs an absolute path or URI, so a relative result from GetLicenceFile
            // throws UriFormatException here.
            webBrowser.Navigate(new Uri(Switcher.GetLicenceFile(Switcher.UserUiLanguage)));
        }

        public void ChangeLanguage(string strLanguage)
        {
            webBrowser.Navigate(new Uri(Switcher.GetLicenceFile(strLanguage)));
        }
    }
}
