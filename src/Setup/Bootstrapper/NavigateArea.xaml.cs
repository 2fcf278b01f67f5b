/*
 * A WPF user control that forms a wizard's button bar. Back, Next, Cancel, Cancel-no-restart and
 * Start Install each expose their text, enabled flag, visibility and command as dependency
 * properties, so a hosting page can set them or bind to them. The constructor hides all five
 * buttons, so each page must show the ones it needs. It also decides, once, whether the Start
 * Install icon is shown, using the UAC check in UacHelper. Two RequestNavigate handlers open a
 * hyperlink's target through Process.Start. One passes the absolute URI and the other passes the
 * local path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Diagnostics;
using System.Security.Principal;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for NavigateArea.xaml
    /// </summary>
    public partial class NavigateArea : UserControl
    {
        /// <summary>
        /// The Content properties register "" as their default, so a page that never sets the text
        /// gets an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty ButtonBackContentProperty = DependencyProperty.Register("ButtonBackContent", typeof(String), typeof(NavigateArea), new PropertyMetadata(""));
        /// <summary>
        /// The IsEnabled properties have no metadata, so they take the bool default and read false
        /// until a page sets them to true.
        /// </summary>
        public static readonly DependencyProperty ButtonBackIsEnabledProperty = DependencyProperty.Register("ButtonBackIsEnabled", typeof(bool), typeof(NavigateArea));
        /// <summary>
        /// With no metadata, the Visibility properties would default to Visibility.Visible, the
        /// enum's first value. The constructor replaces that default with Hidden.
        /// </summary>
        public static readonly DependencyProperty ButtonBackVisibilityProperty = DependencyProperty.Register("ButtonBackVisibility", typeof(Visibility), typeof(NavigateArea));
        /// <summary>
        /// The Command properties have no metadata, so they read null until a page assigns a
        /// command.
        /// </summary>
        public static readonly DependencyProperty ButtonBackCommandProperty = DependencyProperty.Register("ButtonBackCommand", typeof(ICommand), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonNextContentProperty = DependencyProperty.Register("ButtonNextContent", typeof(String), typeof(NavigateArea), new PropertyMetadata(""));
        public static readonly DependencyProperty ButtonNextIsEnabledProperty = DependencyProperty.Register("ButtonNextIsEnabled", typeof(bool), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonNextVisibilityProperty = DependencyProperty.Register("ButtonNextVisibility", typeof(Visibility), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonNextCommandProperty = DependencyProperty.Register("ButtonNextCommand", typeof(ICommand), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonCancelContentProperty = DependencyProperty.Register("ButtonCancelContent", typeof(String), typeof(NavigateArea), new PropertyMetadata(""));
        public static readonly DependencyProperty ButtonCancelIsEnabledProperty = DependencyProperty.Register("ButtonCancelIsEnabled", typeof(bool), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonCancelVisibilityProperty = DependencyProperty.Register("ButtonCancelVisibility", typeof(Visibility), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonCancelCommandProperty = DependencyProperty.Register("ButtonCancelCommand", typeof(ICommand), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonCancelNoRestartContentProperty = DependencyProperty.Register("ButtonCancelNoRestartContent", typeof(String), typeof(NavigateArea), new PropertyMetadata(""));
        public static readonly DependencyProperty ButtonCancelNoRestartIsEnabledProperty = DependencyProperty.Register("ButtonCancelNoRestartIsEnabled", typeof(bool), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonCancelNoRestartVisibilityProperty = DependencyProperty.Register("ButtonCancelNoRestartVisibility", typeof(Visibility), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonCancelNoRestartCommandProperty = DependencyProperty.Register("ButtonCancelNoRestartCommand", typeof(ICommand), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonStartInstallContentProperty = DependencyProperty.Register("ButtonStartInstallContent", typeof(String), typeof(NavigateArea), new PropertyMetadata(""));
        public static readonly DependencyProperty ButtonStartInstallIsEnabledProperty = DependencyProperty.Register("ButtonStartInstallIsEnabled", typeof(bool), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonStartInstallVisibilityProperty = DependencyProperty.Register("ButtonStartInstallVisibility", typeof(Visibility), typeof(NavigateArea));
        public static readonly DependencyProperty ButtonStartInstallCommandProperty = DependencyProperty.Register("ButtonStartInstallCommand", typeof(ICommand), typeof(NavigateArea));
        public NavigateArea()
        {
            // This call has to come before the next lines, because it creates btnIconStartInstall.
            // Touching that field earlier would throw a NullReferenceException.
            InitializeComponent();
            
            // The icon is shown only when UAC is reported enabled and a shield bitmap is
            // available. Otherwise it is Collapsed, so it takes up no space next to the button
            // text.
            btnIconStartInstall.Visibility = UacHelper.UacHelper.IsUacEnabled() && UacHelper.UacHelper.ShieldBitmapSource!=null ? Visibility.Visible : Visibility.Collapsed;
            // This uses the same condition as the visibility line, so the Source is null whenever
            // the icon is collapsed.
            btnIconStartInstall.Source = (UacHelper.UacHelper.IsUacEnabled() && UacHelper.UacHelper.ShieldBitmapSource!=null ? UacHelper.UacHelper.ShieldBitmapSource : null);

            // All five buttons start Hidden. Unlike Collapsed, Hidden keeps each button's layout
            // space, so the bar's arrangement stays the same while pages switch buttons on and
            // off. A page that shows nothing leaves an empty bar.
            this.ButtonBackVisibility = System.Windows.Visibility.Hidden;
            this.ButtonNextVisibility = System.Windows.Visibility.Hidden;
            this.ButtonCancelVisibility = System.Windows.Visibility.Hidden;
            this.ButtonCancelNoRestartVisibility = System.Windows.Visibility.Hidden;
            this.ButtonStartInstallVisibility = System.Windows.Visibility.Hidden;
        }

        #region Public Property
        //Button BACK
        public String ButtonBackContent
        {
            // Each wrapper only calls GetValue or SetValue. WPF bindings, styles and animations
            // write to the dependency property directly and skip this setter, so logic added to a
            // setter would not run in those cases.
            get { return (String)GetValue(ButtonBackContentProperty); }
            set { SetValue(ButtonBackContentProperty, value); }
        }
        public bool ButtonBackIsEnabled
        {
            get { return (bool)GetValue(ButtonBackIsEnabledProperty); }
            set { SetValue(ButtonBackIsEnabledProperty, value); }
        }
        public Visibility ButtonBackVisibility
        {
            get { return (Visibility)GetValue(ButtonBackVisibilityProperty); }
            set { SetValue(ButtonBackVisibilityProperty, value); }
        }
        public ICommand ButtonBackCommand
        {
            get { return (ICommand)GetValue(ButtonBackCommandProperty); }
            set { SetValue(ButtonBackCommandProperty, value); }
        }
        //Button NEXT
        public String ButtonNextContent
        {
            get { return (String)GetValue(ButtonNextContentProperty); }
            set { SetValue(ButtonNextContentProperty, value); }
        }
        public bool ButtonNextIsEnabled
        {
            get { return (bool)GetValue(ButtonNextIsEnabledProperty); }
            set { SetValue(ButtonNextIsEnabledProperty, value); }
        }
        public Visibility ButtonNextVisibility
        {
            get { return (Visibility)GetValue(ButtonNextVisibilityProperty); }
            set { SetValue(ButtonNextVisibilityProperty, value); }
        }
        public ICommand ButtonNextCommand
        {
            get { return (ICommand)GetValue(ButtonNextCommandProperty); }
            set { SetValue(ButtonNextCommandProperty, value); }
        }
        //Button CANCEL
        public String ButtonCancelContent
        {
            get { return (String)GetValue(ButtonCancelContentProperty); }
            set { SetValue(ButtonCancelContentProperty, value); }
        }
        public bool ButtonCancelIsEnabled
        {
            get { return (bool)GetValue(ButtonCancelIsEnabledProperty); }
            set { SetValue(ButtonCancelIsEnabledProperty, value); }
        }
        public Visibility ButtonCancelVisibility
        {
            get { return (Visibility)GetValue(ButtonCancelVisibilityProperty); }
            set { SetValue(ButtonCancelVisibilityProperty, value); }
        }
        public ICommand ButtonCancelCommand
        {
            get { return (ICommand)GetValue(ButtonCancelCommandProperty); }
            set { SetValue(ButtonCancelCommandProperty, value); }
        }
        //Button CANCEL No Restart
        public String ButtonCancelNoRestartContent
        {
            get { return (String)GetValue(ButtonCancelNoRestartContentProperty); }
            set { SetValue(ButtonCancelNoRestartContentProperty, value); }
        }
        public bool ButtonCancelNoRestartIsEnabled
        {
            get { return (bool)GetValue(ButtonCancelNoRestartIsEnabledProperty); }
            set { SetValue(ButtonCancelNoRestartIsEnabledProperty, value); }
        }
        public Visibility ButtonCancelNoRestartVisibility
        {
            get { return (Visibility)GetValue(ButtonCancelNoRestartVisibilityProperty); }
            set { SetValue(ButtonCancelNoRestartVisibilityProperty, value); }
        }
        public ICommand ButtonCancelNoRestartCommand
        {
            get { return (ICommand)GetValue(ButtonCancelNoRestartCommandProperty); }
            set { SetValue(ButtonCancelNoRestartCommandProperty, value); }
        }
        //Button START Install
        public String ButtonStartInstallContent
        {
            get { return (String)GetValue(ButtonStartInstallContentProperty); }
            set { SetValue(ButtonStartInstallContentProperty, value); }
        }
        public bool ButtonStartInstallIsEnabled
        {
            get { return (bool)GetValue(ButtonStartInstallIsEnabledProperty); }
            set { SetValue(ButtonStartInstallIsEnabledProperty, value); }
        }
        public Visibility ButtonStartInstallVisibility
        {
            get { return (Visibility)GetValue(ButtonStartInstallVisibilityProperty); }
            set { SetValue(ButtonStartInstallVisibilityProperty, value); }
        }
        public ICommand ButtonStartInstallCommand
        {
            get { return (ICommand)GetValue(ButtonStartInstallCommandProperty); }
            set { SetValue(ButtonStartInstallCommandProperty, value); }
        }
        /// <summary>
        /// Unlike the button properties, this is a plain CLR property backed by the image element
        /// itself, so it cannot be the target of a binding. Setting it overrides the constructor's
        /// UAC decision. For example, setting it to Visible when the check failed shows an image
        /// whose Source is null, so nothing appears.
        /// </summary>
        public Visibility ButtonStartInstallIconVisibility
        {
            get { return btnIconStartInstall.Visibility; }
            set { btnIconStartInstall.Visibility = value; }
        }

        #endregion

        /// <summary>
        /// Launches the link's full absolute URI through Process.Start. e.Handled is set only after
        /// Start returns without throwing. Any exception is swallowed, so a failed launch gives the
        /// user no message and leaves the event unhandled.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        private void HyperlinkLocalPath_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.LocalPath));
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

    }
}
