/*
 * A blank user control whose code only loads its XAML markup.
 */
namespace Setup.Bootstrapper.Views
{
    using System.Windows.Controls;

    public partial class EmptyPageFull : UserControl
    {
        public EmptyPageFull()
        {
            InitializeComponent();
        }
    }
}
