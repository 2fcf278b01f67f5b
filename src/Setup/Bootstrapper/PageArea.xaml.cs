using System.Windows;
using System.Windows.Controls;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for PageArea.xaml
    /// </summary>
    public partial class PageArea : UserControl
    {
        /// <summary>
        /// Host for page content placed into its pageContent ContentControl.
        /// </summary>
        public PageArea()
        {
            InitializeComponent();
        }
    }
}
