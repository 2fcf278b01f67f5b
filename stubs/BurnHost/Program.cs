// Stand-in for the host part of the Burn engine (WiX v3): it does what Burn's managed host does
// when a bundle starts, with the stand-in engine of StandInEngine.cs in place of Burn itself.
namespace BurnHost
{
    using System;
    using System.IO;
    using System.Linq;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public static class Program
    {
        /// <summary>
        /// Burn's command line: /help or /?, /layout [folder], /install, /modify, /repair,
        /// /uninstall; -passive; -q, -quiet, -s, -silent. The rest is passed on to the BA as its
        /// command line, and Name=Value sets that bundle variable, as Burn does.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            StandInEngine engine = new StandInEngine();
            string exePath = typeof(Program).Assembly.Location;
            engine.SetVariable("WixBundleName", "QUABEVAN+");
            engine.SetVariable("WixBundleVersion", "1.0.0.0");
            engine.SetVariable("WixBundleTag", "Install");
            engine.SetVariable("WixBundleOriginalSource", exePath);
            engine.SetVariable("WixBundleOriginalSourceFolder", Path.GetDirectoryName(exePath) + "\\");
            engine.SetVariable("CommonFilesFolder", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
            if (Environment.Is64BitOperatingSystem)
                engine.SetVariable("VersionNT64", Environment.OSVersion.Version.ToString(2));

            LaunchAction action = LaunchAction.Install;
            Display display = Display.Full;
            string layoutDirectory = null;
            var rest = new System.Collections.Generic.List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i].ToLowerInvariant();
                if (arg == "/help" || arg == "/?")
                    action = LaunchAction.Help;
                else if (arg == "/layout")
                {
                    action = LaunchAction.Layout;
                    if (i + 1 < args.Length && !args[i + 1].StartsWith("/") && !args[i + 1].StartsWith("-") && !args[i + 1].Contains("="))
                        layoutDirectory = Path.GetFullPath(args[++i]);
                }
                else if (arg == "/install")
                    action = LaunchAction.Install;
                else if (arg == "/modify")
                    action = LaunchAction.Modify;
                else if (arg == "/repair")
                    action = LaunchAction.Repair;
                else if (arg == "/uninstall")
                    action = LaunchAction.Uninstall;
                else if (arg == "-passive" || arg == "/passive")
                    display = Display.Passive;
                else if (new[] { "-q", "-quiet", "-s", "-silent", "/q", "/quiet", "/s", "/silent" }.Contains(arg))
                    display = Display.None;
                else
                {
                    rest.Add(args[i].Contains(" ") ? "\"" + args[i] + "\"" : args[i]);
                    int eq = args[i].IndexOf('=');
                    if (eq > 0)
                        engine.SetVariable(args[i].Substring(0, eq), args[i].Substring(eq + 1));
                }
            }

            // The chain is the packages that the BA names.
            Type define = typeof(Setup.Bootstrapper.BraviRa).Assembly.GetType("Setup.Bootstrapper.InstallDefine");
            Func<string, string> constant = name => (string)define.GetField(name).GetValue(null);
            string[] baseFeatures = { "featureId_CkBasic", "featureId_CkArch", "featureId_CkMep", "featureId_UserData", "featureId_Reinstall" };
            string[] rcFeatures = { "featureId_CkRc", "featureId_UserData", "featureId_Reinstall" };
            foreach (var field in define.GetFields().Where(f => f.Name.StartsWith("packageId_")))
            {
                string[] features = new[] { "Cz", "En", "Pl" }.Contains(field.Name.Replace("packageId_BraviRase", "")) ? baseFeatures
                    : new[] { "Cz", "En", "Pl" }.Contains(field.Name.Replace("packageId_QuabevanPlusRcBase", "")) ? rcFeatures : new string[0];
                engine.Chain.Add(new StandInPackage((string)field.GetValue(null), PackageState.Absent, features.Select(constant).ToArray()));
            }

            // Burn's managed host reads the BA's assembly name from BootstrapperCore.config.
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", Path.Combine(Path.GetDirectoryName(exePath), "BootstrapperCore.config"));
            Command command = StandInEngine.CreateCommand(action, display, ResumeType.None, string.Join(" ", rest), layoutDirectory);
            IBootstrapperApplication ba = new BootstrapperApplicationFactory().Create(engine, ref command);
            engine.Application = ba;

            ba.OnStartup();
            engine.Quitted.WaitOne();
            ba.OnShutdown();
            return engine.ExitCode;
        }
    }
}
