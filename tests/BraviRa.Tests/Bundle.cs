/*
 * Builds the test harness for the BA. It sets engine variables, creates the BA through
 * BootstrapperApplicationFactory, and writes that BA plus a new Model and MainViewModel into
 * BraviRa's public static properties. Tests then chain Package and Related to fill the engine's
 * chain and related bundles, call Detect and Plan, and read back what the engine recorded. Each
 * fluent method returns the same Bundle.
 */
using System;
using System.IO;
using System.Reflection;
using BurnHost;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Setup.Bootstrapper;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BraviRa.Tests
{
    /// <summary>
    /// Starts the BA as Burn's managed host does, with the stand-in engine, and does the part of
    /// BraviRa.Run that comes before WPF.
    /// </summary>
    public class Bundle
    {
        /// <summary>
        /// Created once per Bundle, so a second Start keeps the same engine, variables, chain and
        /// related bundles.
        /// </summary>
        public StandInEngine Engine { get; } = new StandInEngine();
        public Setup.Bootstrapper.BraviRa Ba { get; private set; }
        public IBootstrapperApplication Host => Ba;
        /// <summary>
        /// These read BraviRa's statics, which belong to whichever Bundle called Start last. That
        /// shared state is why the assembly disables test parallelization.
        /// </summary>
        public Model Model => Setup.Bootstrapper.BraviRa.Model;
        public MainViewModel Main => Setup.Bootstrapper.BraviRa.MainViewModel;
        public InstallationViewModel Installation => Main.InstallationViewModel;

        public Bundle(string tag = "Install", string version = "24.0.0.0", LaunchAction action = LaunchAction.Install, Display display = Display.Full)
        {
            Engine.SetVariable("WixBundleVersion", version);
            Engine.SetVariable("WixBundleTag", tag);
            Engine.SetVariable("VersionNT64", "10.0");
            // The bracketed reference is resolved through CommonAppDataFolder below. The tests
            // expect library paths that begin with "/data/Quabevan".
            Engine.SetVariable("CkProgramDataFolder", "[CommonAppDataFolder]Quabevan");
            Engine.SetVariable("CommonAppDataFolder", "/data/");
            Start(action, display);
        }

        public Bundle Start(LaunchAction action, Display display = Display.Full)
        {
            // Points the AppDomain configuration file at BootstrapperCore.config in the test
            // output folder before the factory runs.
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", Path.Combine(AppContext.BaseDirectory, "BootstrapperCore.config"));
            Command command = StandInEngine.CreateCommand(action, display, ResumeType.None, "", null);
            // The cast throws InvalidCastException if the factory creates any application other
            // than BraviRa.
            Ba = (Setup.Bootstrapper.BraviRa)new BootstrapperApplicationFactory().Create(Engine, ref command);
            Engine.Application = Ba;
            // App is set first; Model and MainViewModel are then built with the same Ba.
            SetStatic("App", Ba);
            SetStatic("Model", new Model(Ba));
            SetStatic("MainViewModel", new MainViewModel(Ba));
            return this;
        }

        public Bundle Package(string id, PackageState state, params string[] features)
        {
            Engine.Chain.Add(new StandInPackage(id, state, features));
            return this;
        }

        public Bundle Related(string id, string tag, string version, RelationType relation = RelationType.Upgrade)
        {
            Engine.RelatedBundles.Add(new StandInRelatedBundle { Id = id, Tag = tag, Version = new Version(version), Relation = relation });
            return this;
        }

        /// <summary>Runs the engine's detect; OnDetectComplete needs WPF and stops there.</summary>
        public Bundle Detect()
        {
            Engine.Detect(IntPtr.Zero);
            Engine.WaitIdle();
            return this;
        }

        /// <summary>Plans through BraviRa.Plan; the apply that follows needs WPF and stops at once.</summary>
        public Bundle Plan(LaunchAction action)
        {
            Setup.Bootstrapper.BraviRa.Plan(action);
            Engine.WaitIdle();
            return this;
        }

        /// <summary>
        /// An unknown id makes Find return null, so this throws instead of returning a state.
        /// </summary>
        public RequestState Requested(string id) => Engine.Chain.Find(p => p.Id == id).Requested;

        private static void SetStatic(string name, object value)
        {
            // If no public static property has this name, GetProperty returns null and the
            // SetValue call throws.
            typeof(Setup.Bootstrapper.BraviRa).GetProperty(name, BindingFlags.Public | BindingFlags.Static).SetValue(null, value);
        }
    }
}
