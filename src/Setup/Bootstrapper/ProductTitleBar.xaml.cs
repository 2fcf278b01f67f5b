/*
 * Cycles a title bar through four pictures, Basic, Arch, Mep and Rc, using storyboards looked up
 * in the AnimationTitleBar resources. The constructor starts a thread-pool timer unless
 * BundleIsInstallSZDC is set. Each tick hops to the bootstrapper dispatcher, plays the transition
 * for the current index and then advances the index, wrapping after Rc. The shared
 * MainViewModel.IsAnimateTitleBar flag records whether this cycle was started.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for ProductTitleBar.xaml
    /// </summary>
    public partial class ProductTitleBar : UserControl
    {
        /// <summary>
        /// This is the title whose outgoing transition plays on the next tick. Only the dispatcher
        /// thread changes it, inside the Invoke in onTimeChangeTitleBar.
        /// </summary>
        private TitleBarIndex actualTitleBarIndex;
        /// <summary>
        /// Each storyboard animates the transition from one title to the next. Any of them may be
        /// null, and SetNewAnimateTitleBar checks for that.
        /// </summary>
        private Storyboard sbBasicArch, sbArchMep, sbMepRc, sbRcBasic;
        /// <summary>
        /// The timer is disposed when the dispatcher shuts down, so no tick runs against a closing
        /// UI.
        /// </summary>
        private Timer timerAnimate;

        /// <summary>
        /// The cycle steps through these values by adding 1 to the integer value and wraps once the
        /// result passes TitleRc. Reordering or adding members therefore changes the rotation.
        /// </summary>
        private enum TitleBarIndex
        {
            TitleBasic,
            TitleArch,
            TitleMep,
            TitleRc
        }


        /// <summary>
        /// The flag is cleared first and set again only when the animation is set up. When
        /// BundleIsInstallSZDC is true, no storyboards are loaded and no timer starts.
        /// </summary>
        public ProductTitleBar()
        {
            InitializeComponent();
            BraviRa.MainViewModel.IsAnimateTitleBar = false;

            if (!BraviRa.Model.BundleIsInstallSZDC)
            {
                BraviRa.MainViewModel.IsAnimateTitleBar = true;

                actualTitleBarIndex = TitleBarIndex.TitleBasic;
                // FindResource throws if a key is missing. The as cast yields null if the resource
                // is not a Storyboard, and in that case no transition ever plays.
                sbBasicArch = AnimationTitleBar.FindResource("Animation_BasicToArch") as Storyboard;
                sbArchMep = AnimationTitleBar.FindResource("Animation_ArchToMep") as Storyboard;
                sbMepRc = AnimationTitleBar.FindResource("Animation_MepToRc") as Storyboard;
                sbRcBasic = AnimationTitleBar.FindResource("Animation_RcToBasic") as Storyboard;

                StartTimeChangeTitleBar();
            }
        }

        #region Time animate Title Bar
        public void StartTimeChangeTitleBar()
        {
            // A Timer built with only a callback does not fire until Change sets its due time and
            // period.
            timerAnimate = new Timer(onTimeChangeTitleBar);
            // The first change comes after timeChangeTitleBar ms, then every timeChangeTitleBar ms
            // after that.
            timerAnimate.Change(InstallDefine.timeChangeTitleBar, InstallDefine.timeChangeTitleBar);
            // Disposing on ShutdownStarted stops further callbacks, which would otherwise try to
            // Invoke onto a dispatcher that is shutting down.
            Dispatcher.ShutdownStarted += (sender, e) => timerAnimate.Dispose();
        }
        private void onTimeChangeTitleBar(object state)
        {
            // Timer callbacks run on thread-pool threads, but storyboards and element Visibility
            // belong to the UI thread. Invoke therefore runs this work there synchronously, and
            // the next tick's work cannot overlap with it.
            BraviRa.BootstrapperDispatcher.Invoke(new Action(
            () =>
            {
                SetNewAnimateTitleBar();

                // For example, when the index is TitleRc (3), adding 1 gives 4. That is greater
                // than TitleRc, so the index wraps to TitleBasic, and the next tick plays
                // BasicToArch again.
                actualTitleBarIndex = (TitleBarIndex)((int) actualTitleBarIndex + 1);
                if (actualTitleBarIndex > TitleBarIndex.TitleRc)
                {
                    actualTitleBarIndex = TitleBarIndex.TitleBasic;
                }
            }));
        }
        private void SetNewAnimateTitleBar()
        {
            // If any storyboard is missing, this tick shows nothing. The caller still advances the
            // index.
            if (sbBasicArch == null || sbArchMep == null || sbMepRc == null || sbRcBasic == null)
            {
                return;
            }
            switch (actualTitleBarIndex)
            {
                case TitleBarIndex.TitleBasic:
                    // Stopping first makes Begin restart the storyboard from its first frame, in
                    // case it is still running from the previous cycle.
                    sbBasicArch.Stop();
                    // Only the current title's two images, 1 and 2, stay visible. The other six
                    // are collapsed so that they do not show through the transition.
                    MovingImageA1.Visibility = Visibility.Visible;
                    MovingImageA2.Visibility = Visibility.Visible;
                    MovingImageB1.Visibility = Visibility.Collapsed;
                    MovingImageB2.Visibility = Visibility.Collapsed;
                    MovingImageC1.Visibility = Visibility.Collapsed;
                    MovingImageC2.Visibility = Visibility.Collapsed;
                    MovingImageD1.Visibility = Visibility.Collapsed;
                    MovingImageD2.Visibility = Visibility.Collapsed;
                    sbBasicArch.Begin();
                    break;
                case TitleBarIndex.TitleArch:
                    sbArchMep.Stop();
                    MovingImageB1.Visibility = Visibility.Visible;
                    MovingImageB2.Visibility = Visibility.Visible;
                    MovingImageA1.Visibility = Visibility.Collapsed;
                    MovingImageA2.Visibility = Visibility.Collapsed;
                    MovingImageC1.Visibility = Visibility.Collapsed;
                    MovingImageC2.Visibility = Visibility.Collapsed;
                    MovingImageD1.Visibility = Visibility.Collapsed;
                    MovingImageD2.Visibility = Visibility.Collapsed;
                    sbArchMep.Begin();
                    break;
                case TitleBarIndex.TitleMep:
                    sbMepRc.Stop();
                    MovingImageC1.Visibility = Visibility.Visible;
                    MovingImageC2.Visibility = Visibility.Visible;
                    MovingImageA1.Visibility = Visibility.Collapsed;
                    MovingImageA2.Visibility = Visibility.Collapsed;
                    MovingImageB1.Visibility = Visibility.Collapsed;
                    MovingImageB2.Visibility = Visibility.Collapsed;
                    MovingImageD1.Visibility = Visibility.Collapsed;
                    MovingImageD2.Visibility = Visibility.Collapsed;
                    sbMepRc.Begin();
                    break;
                case TitleBarIndex.TitleRc:
                    sbRcBasic.Stop();
                    MovingImageD1.Visibility = Visibility.Visible;
                    MovingImageD2.Visibility = Visibility.Visible;
                    MovingImageA1.Visibility = Visibility.Collapsed;
                    MovingImageA2.Visibility = Visibility.Collapsed;
                    MovingImageB1.Visibility = Visibility.Collapsed;
                    MovingImageB2.Visibility = Visibility.Collapsed;
                    MovingImageC1.Visibility = Visibility.Collapsed;
                    MovingImageC2.Visibility = Visibility.Collapsed;
                    sbRcBasic.Begin();
                    break;
            }
        }
        #endregion


    }
}
