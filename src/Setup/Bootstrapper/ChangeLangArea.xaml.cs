using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for ChangeLangArea.xaml
    /// </summary>
    public partial class ChangeLangArea : UserControl
    {
        /**************************************************************
        * instance
        * ************************************************************/
        public ChangeLangArea()
        {
            InitializeComponent();

            // One item per supported language: the tag is its culture name, the text its own name.
            foreach (string language in InstallDefine.supportLanguages)
            {
                cbLanguage.Items.Add(new ComboBoxItem() { Tag = language, Content = new System.Globalization.CultureInfo(language).Parent.NativeName });
            }
        }
        /// <summary>
        /// The page hosting this control. When it is null, only Switcher is told of the new
        /// language.
        /// </summary>
        [DefaultValue(null)]
        public System.Windows.Controls.UserControl ParentPageView
        {
            get;
            set;
        }
        private void cbLang_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Each ComboBoxItem's Tag holds the language code. The global switch runs first, then
            // the parent page's own ChangeLanguage.
            Switcher.ChangeLanguage(((sender as System.Windows.Controls.ComboBox).SelectedItem as System.Windows.Controls.ComboBoxItem).Tag.ToString(), ParentPageView);

            // if the parent page is ISwitchable, let it change its language too.
            if (this.ParentPageView != null && this.ParentPageView is ISwitchable)
            {
                (this.ParentPageView as ISwitchable).ChangeLanguage(((sender as System.Windows.Controls.ComboBox).SelectedItem as System.Windows.Controls.ComboBoxItem).Tag.ToString());
            }
        }
    }
}
