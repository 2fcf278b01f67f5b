/*
 * Hosts the setup wizard's pages. The constructor binds the view model, hands it the native window
 * handle and registers this window with Switcher, which page transitions go through. Navigate puts
 * pages 400 high or less into the titled area and taller ones into the full-size area. The
 * overload with state always uses the titled area and passes the state to the page. Closing is
 * routed to the exit command and the close itself is cancelled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Setup.Bootstrapper
{
    /**************************************************************
    * MainWindow
    * ************************************************************/
    public partial class MainWindow : Window
    {
        public MainWindow(MainViewModel viewModel)
        {
            // The DataContext is set first so bindings resolve against the view model as soon as
            // the markup loads.
            this.DataContext = viewModel;
            InitializeComponent();

            // Viewmodel requires Window Handle and on window we can get it
            viewModel.ViewWindowHandle = new WindowInteropHelper(this).EnsureHandle();

            // Necessary for the following window transitions
            Switcher.pageSwitcher = this;
        }

        /**************************************************************
        * events
        * ************************************************************/
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The window never closes by itself here: the exit command runs and the close is
            // cancelled, so any shutdown has to come from that command.
            BraviRa.MainViewModel.ExitCommand.Execute(null);
            e.Cancel = true;
            base.OnClosing(e);
        }
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The window is recentred on the primary screen once, on the first size change while
            // it is active. The startup location is then switched to Manual so later resizes don't
            // move it. For example, a 600x400 window on a 1920x1080 screen lands at Left 660, Top
            // 340.
            if (this.IsActive && this.WindowStartupLocation == WindowStartupLocation.CenterScreen)
            {
                this.WindowStartupLocation = WindowStartupLocation.Manual;
                this.Left = (System.Windows.SystemParameters.PrimaryScreenWidth / 2) - (this.ActualWidth / 2);
                this.Top = (System.Windows.SystemParameters.PrimaryScreenHeight / 2) - (this.ActualHeight / 2);
            }
        }

        /// <summary>
        /// Opens the links of the pages, which bubble up to the window, as NavigateArea opens its
        /// own. Any failure is swallowed.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        public void Navigate(UserControl nextPage)
        {
            // Height is the declared height. A page with no height set has NaN, which fails this
            // comparison and goes to the full area.
            if (nextPage.Height <= 400)
            {
                spTitle.Visibility = Visibility.Visible;
                spFull.Visibility = Visibility.Collapsed;
                PageArea.pageContent.Content = nextPage;
            }
            else
            {
                spTitle.Visibility = Visibility.Collapsed;
                spFull.Visibility = Visibility.Visible;
                PageFullArea.pageContent.Content = nextPage;
            }
        }

        public  void Navigate(UserControl nextPage, object state)
        {
            // The page is placed before the ISwitchable check, so a page that isn't ISwitchable is
            // already shown when the exception is thrown.
            PageArea.pageContent.Content = nextPage;
            var switchable = nextPage as ISwitchable;
            if (switchable != null)
                switchable.UtilizeState(state);
            else
                throw new ArgumentException("NextPage is not ISwitchable! " + nextPage.Name);
        }
    }
}
