/*
 * User control for a setup page that exposes its language and navigation areas, and on receiving
 * state links the language area back to itself and selects the user's UI language.
 */
namespace Setup.Bootstrapper
{
    using Setup.Bootstrapper.Views;
    using System.Windows;
    using System.Windows.Controls;

    public partial class InstallFeaturesPage : UserControl, ISwitchable
    {
        public InstallFeaturesPage()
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

        /// <summary>
        /// The state argument is not read; each call relinks the language area and reselects the
        /// language.
        /// </summary>
        public void UtilizeState(object state)
        {
            ChangeLangArea.ParentPageView = this;
            Switcher.SelectByTag(
                ChangeLangArea.cbLanguage,
                Switcher.UserUiLanguage);
        }

        public void ChangeLanguage(string strLanguage)
        {

        }
    }
}
