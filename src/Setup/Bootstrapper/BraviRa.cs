using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using WinForms = System.Windows.Forms;
using Setup.Bootstrapper.Views;
using System.Windows.Interop;

[assembly: BootstrapperApplication(typeof(Setup.Bootstrapper.BraviRa))]

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Managed bootstrapper application. Run sets the static App, Model, MainViewModel, View and
    /// BootstrapperDispatcher that the rest of the assembly reads; before Run they are all null.
    /// </summary>
    public class BraviRa : BootstrapperApplication
    {
        public static BraviRa App { get; private set; } = null;
        public static Model Model { get; private set; } = null;
        public static MainViewModel MainViewModel { get; private set; } = null;
        public static MainWindow View { get; private set; } = null;

        /// <summary>
        /// View is created only for passive or full display, so code that touches the window in
        /// other modes has to check this first.
        /// </summary>
        public static bool IsView
        {
            get
            {
                return (View != null);
            }
        }

        /// <summary>
        /// Zastupuje dispatchera pro view. (V případě chodu XML je potřeba),
        /// </summary>
        public static Dispatcher BootstrapperDispatcher { get; private set; } = null;

        /// <summary>
        /// Plan
        /// </summary>
        public static void Plan(LaunchAction action)
        {
            // The requested action is stored before planning so that handlers running during plan
            // and apply can read it.
            Model.PlannedAction = action;
            Model.Engine.Plan(Model.PlannedAction);
        }

        public static void Log(LogLevel level, string message)
        {
            // Log calls made before Run has set App are dropped.
            if (App != null)
                App.Engine.Log(level, message);
        }
        /// <summary>
        /// A zde se získá na základě zadaného parametru požadovaný typ Layoutu.
        /// implicitně bylo  /layout cze 
        /// ale může být zadáno : AD3D   RCCZ   RCEN  RCPL   RCSK    AD3DCZ    AD3DEN    AD3DPL    AD3DSK
        /// Pokud nebyl typ specifikován, defaultně se vrací CZ verze.
        /// </summary>
        /// <param name="layoutType">Požadvaný layout, může být 
        /// CAD : AD3D -> nabídne následující certifikáty: celá celebrace SZ, všechny modulu
        /// RC  : RCCZ, RCEN, RCPL, RCCS -> nabídne následující certifikáty: celá celebrace SZ, RC moduly
        /// </param>
        public static void PlanLayout(LayoutType layoutType)
        {
            Log(LogLevel.Verbose, "PlanLayout...");
            try
            {
                // A directory given on the command line wins, and planning starts at once. Without
                // one, the current directory becomes the default. In full display the user then
                // picks a folder, and the layout is planned only after OK. In other display modes
                // without a directory, no plan is started here.
                if (string.IsNullOrEmpty(Model.Command.LayoutDirectory))
                {
                    //pokud nebyl zadán parametr, tak se nastaví všechno korektně. 
                    Model.LayoutDirectory = System.IO.Directory.GetCurrentDirectory();

                    //pokud byl u instalace zadán Display Parametr full
                    if (Model.Command.Display == Display.Full)
                    {
                        // The folder dialog runs on the UI dispatcher thread, and Invoke waits
                        // until it closes.
                        BootstrapperDispatcher.Invoke(() =>
                        {
                            var folderBrowserDialog = new WinForms.FolderBrowserDialog();
                            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                            folderBrowserDialog.SelectedPath = Model.LayoutDirectory;
                            WinForms.DialogResult result = folderBrowserDialog.ShowDialog();
                            if (WinForms.DialogResult.OK == result)
                            {
                                Model.LayoutDirectory = folderBrowserDialog.SelectedPath;
                                MainViewModel.UserAction = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Layout;
                                MainViewModel.LayoutType = layoutType;
                                Plan(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Layout);
                            }
                            else
                            {
                                // Cancelling the folder choice closes the main window instead of
                                // planning. View is present here because full display always
                                // creates it.
                                View.Close();
                            }
                        });
                    }
                }
                else
                {
                    Model.LayoutDirectory = Model.Command.LayoutDirectory;
                    MainViewModel.UserAction = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Layout;
                    MainViewModel.LayoutType = layoutType;
                    Plan(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Layout);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown.
                Log(LogLevel.Error, "Exception - PlanLayout >> " + e.Message);
            }
        }
        //========================================================================================================================
        //Toto je úplný začátek instalace, který je  v konstruktoru každé BA. Abychom mohli dostat všechny možnosti příkazové řádky,
        //zaregistrovali jsme se zde a budeme se dotazovat na důležité hodnoty.
        //========================================================================================================================
        protected override void Run()
        {
            try
            {
                //BraviRa app je jedinečný, potřebujeme mít obsaženy naše balíčky, tyto budou dostupné z kažédího místa této dll
                App = this;
                // App is set before this line so that Log works for the rest of start-up.
                Engine.Log(LogLevel.Verbose, "Launching custom BraviRa");

                //zajistí, že se instalace zastaví při vyvolání eventu pro zastavení
                BootstrapperDispatcher = Dispatcher.CurrentDispatcher;

                //Model - Údaje o této instanci bootstrapperu, jsou zde obsaženy všechny užitečné informace
                Model = new Model(this);

                //Je implementační částí MVVM - je to Viewmodel - logika, která je propojena s view.
                MainViewModel = new MainViewModel(this);

                // These lines read Model, so they have to stay after it is created.
                Engine.Log(LogLevel.Verbose, "----------------------------------------------------------------------");
                Engine.Log(LogLevel.Verbose, "QUABEVAN+ version: " + Model.BundleVersion);
                Engine.Log(LogLevel.Verbose, "AdvanceCAD base version: " + Model.CkAdvanceCadVersion);
                Engine.Log(LogLevel.Verbose, "AdvanceCAD patch version: " + Model.CkAdvanceCadVersionPatch);

                Engine.Log(LogLevel.Verbose, "BraviRa version: " + Model.BundleVersionObj?.ToString());
                Engine.Log(LogLevel.Verbose, "----------------------------------------------------------------------");

                // Help is handled before detection: the splash is closed, the usage text is shown,
                // and the engine quits with 0 without detecting or planning.
                if (Model.Command.Action == LaunchAction.Help)
                {
                    Model.Engine.CloseSplashScreen();

                    string retVal = "";
                    retVal += "Command-line argument\tLaunchAction value";
                    retVal += "\n";
                    retVal += "\n";
                    retVal += "/layout\t\t\tLayout - create a local image of the bootstrapper";
                    retVal += "\n";
                    retVal += "/help, /?\t\t\tHelp";
                    retVal += "\n";
                    retVal += "/uninstall\t\t\tUninstall (or install if not installed)";
                    retVal += "\n";
                    retVal += "/install or no argument\tInstall";
                    retVal += "\n";
                    retVal += "/modify\t\t\tModify (or install if not installed)";
                    retVal += "\n";
                    retVal += "/repair\t\t\tRepair (or install if not installed)";
                    retVal += "\n";
                    retVal += "\n";
                    retVal += "-passive\t\t\tProgress bar only install";
                    retVal += "\n";
                    retVal += "-q, -quiet, -s, -silent\t\tSilent install";
                    retVal += "\n";
                    retVal += "-l, -log\t\t\tLog to a specific file";
                    retVal += "\n";
                    retVal += "\n";
                    retVal += "QUABEVAN+ properties:";
                    retVal += "\n";
                    retVal += "InstallFolder\t\tChange install folder";
                    retVal += "\n";
                    retVal += "InstallModules\t\tChange install modules (Arch,MEP,RC,Basic)";
                    retVal += "\n";
                    retVal += "InstallLanguage\t\tChange install language (Cz,Sk,En,Pl)";
                    retVal += "\n";
                    retVal += "LibraryFolder\t\tChange install library folder";
                    retVal += "\n";
                    retVal += "LibraryType\t\tChange install library type\n\t\t\t(LibLocal,LibShared,LibReference)";
                    retVal += "\n";
                    retVal += "\n";
                    retVal += "Sample:";
                    retVal += "\n";
                    retVal += "SetupQuabevanPlus_2024.exe -passive InstallFolder=\"C:\\Program Files\\VelteLio\\Quabevan+ 2024\"";
                    retVal += "\n";
                    retVal += "SetupQuabevanPlus_2024.exe -passive InstallModules=\"Arch,MEP\" InstallLanguage=\"En\" ";

                    MessageBox.Show(retVal);

                    Engine.Quit(0);
                    return;
                }

                if (Command.Resume == ResumeType.Reboot)
                {
                    Log(LogLevel.Standard, "AB : Run afrer reboot system");
                }

                // Backup subfolder names survive only across a reboot resume. Any other start
                // clears them before the backup variables are set below.
                if (Command.Resume != ResumeType.Reboot)
                {
                    Model.CkBackupSubFolderName = "";
                    Model.CkRcBackupSubFolderName = "";
                }
                MainViewModel.InstallationViewModel.SetVariableCkProgramDataFolderBackup();
                MainViewModel.InstallationViewModel.SetVariableCkRcProgramDataFolderBackup();

                Switcher.UserUiLanguage = Switcher.GetSystemLanguage();

                // Quiet and embedded modes get no window, so View stays null.
                if (Model.Command.Display == Display.Passive || Model.Command.Display == Display.Full)
                {
                    Engine.Log(LogLevel.Verbose, "Creating a UI BraviRa.");
                    View = new MainWindow(MainViewModel);
                }

                // The timed splash is kept only for a full-UI run that is not a layout; otherwise
                // it is closed right away.
                if (Model.Command.Display == Display.Full && Model.Command.Action != LaunchAction.Layout)
                {
                    MainViewModel.InstallationViewModel.StartTimeSplashScreen();
                }
                else
                {
                    Model.Engine.CloseSplashScreen();
                }

                // Detect returns at once. Its results arrive as engine events, which are handled
                // while Dispatcher.Run pumps messages.
                Engine.Detect();



                // Blocks until the dispatcher is shut down, and Model.Result at that point becomes
                // the exit code.
                Dispatcher.Run();
                Engine.Log(LogLevel.Verbose, "Quit custom BraviRa");

                Engine.Quit(Model.Result);
            }
            catch (Exception e)
            {
                // Any start-up exception is logged and shown, and then the engine quits with its
                // failure code, so a silent or scripted run does not report success.
                Engine.Log(LogLevel.Error, "Exception - BraviRa.Run >> " + e.Message);
                MessageBox.Show("BraviRa.Run - Exception >> " + e.Message);
                Engine.Quit(e.HResult);
            }
        }
    }
}
