using System.Windows;
using System.Windows.Controls;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for PageFullArea.xaml
    /// </summary>
    public partial class PageFullArea : UserControl
    {
        /// <summary>
        /// Host for page content placed into its pageContent ContentControl.
        /// </summary>
        public PageFullArea()
        {
            InitializeComponent();
        }
    }
}
