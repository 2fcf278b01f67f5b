/*
 * A switchable page exposing its language and navigation areas. UtilizeState points the language
 * area's ParentPageView here and selects Switcher.UserUiLanguage in its cbLanguage box through
 * Switcher.SelectByTag; ChangeLanguage does nothing.
 */
namespace Setup.Bootstrapper.Views
{
    using System.Windows.Controls;

    public partial class InstallExitPageCz : UserControl, ISwitchable
    {
        public InstallExitPageCz()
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
        }

        public void ChangeLanguage(string strLanguage)
        {

        }
    }

    /// <summary>
    /// Adds no members, so it loads the same markup and acts as InstallExitPageCz; only its type
    /// differs.
    /// </summary>
    public class InstallExitPageSzdcCz : InstallExitPageCz { }
}
