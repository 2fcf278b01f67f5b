/*
 * A switchable page whose language and navigation areas are exposed through ISwitchable.
 * UtilizeState points the language area's ParentPageView at this page, then calls
 * Switcher.SelectByTag with that area's cbLanguage box and Switcher.UserUiLanguage; ChangeLanguage
 * leaves the page unchanged.
 */
namespace Setup.Bootstrapper.Views
{
    using System.Windows.Controls;

    public partial class InstallDirPage : UserControl, ISwitchable
    {
        public InstallDirPage()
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
}
