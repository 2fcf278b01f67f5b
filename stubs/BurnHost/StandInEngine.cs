// Stand-in for the Burn engine of WiX v3, the native Windows host program that loads this
// bootstrapper application from a setup bundle. Burn is not rebuilt here: this class keeps the
// bundle's variables in memory and walks a chain of packages held in memory through the BA's
// IBootstrapperApplication callbacks, on an engine thread of its own, as Burn does. Nothing is
// installed: apply only changes the states recorded for the chain.
namespace BurnHost
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// A package of the chain: its installed state and features, and what the last plan asked.
    /// </summary>
    public class StandInPackage
    {
        public StandInPackage(string id, PackageState state, params string[] featureIds)
        {
            this.Id = id;
            this.State = state;
            this.Features = featureIds.ToDictionary(f => f, f => state == PackageState.Present ? FeatureState.Local : FeatureState.Absent);
            this.RequestedFeatures = new Dictionary<string, FeatureState>();
        }

        public string Id { get; private set; }
        public PackageState State { get; set; }
        public Dictionary<string, FeatureState> Features { get; private set; }
        public RequestState Requested { get; set; }
        public Dictionary<string, FeatureState> RequestedFeatures { get; private set; }
        public ActionState Execute { get; set; }
        public bool Cached { get; set; }
    }

    /// <summary>
    /// A bundle already on the machine that is related to this one.
    /// </summary>
    public class StandInRelatedBundle
    {
        public string Id { get; set; }
        public string Tag { get; set; }
        public Version Version { get; set; }
        public RelationType Relation { get; set; }
        public RequestState Requested { get; set; }
    }

    public class StandInEngine : IBootstrapperEngine
    {
        public const int E_NOTFOUND = unchecked((int)0x80070490);
        public const int E_MOREDATA = unchecked((int)0x800700EA);
        public const int E_INVALIDARG = unchecked((int)0x80070057);
        public const int E_USEREXIT = unchecked((int)0x80070642);

        private readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly ManualResetEventSlim idle = new ManualResetEventSlim(true);
        private int pending;

        public StandInEngine()
        {
            this.Chain = new List<StandInPackage>();
            this.RelatedBundles = new List<StandInRelatedBundle>();
            this.Quitted = new ManualResetEvent(false);
            Thread engineThread = new Thread(this.RunQueue) { IsBackground = true, Name = "Engine" };
            engineThread.Start();
        }

        public IBootstrapperApplication Application { get; set; }
        public List<StandInPackage> Chain { get; private set; }
        public List<StandInRelatedBundle> RelatedBundles { get; private set; }

        /// <summary>Whether this bundle is registered on the machine.</summary>
        public bool Installed { get; set; }
        public LaunchAction PlannedAction { get; private set; }
        public int ExitCode { get; private set; }
        public ManualResetEvent Quitted { get; private set; }

        /// <summary>
        /// Burn fills the private fields of Command natively; this does the same by reflection.
        /// </summary>
        public static Command CreateCommand(LaunchAction action, Display display, ResumeType resume, string commandLine, string layoutDirectory)
        {
            object command = new Command();
            Action<string, object> set = (name, value) => typeof(Command).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(command, value);
            set("action", action);
            set("display", display);
            set("resume", resume);
            set("wzCommandLine", commandLine);
            set("wzLayoutDirectory", layoutDirectory);
            return (Command)command;
        }

        /// <summary>Waits until the engine thread has nothing left to do.</summary>
        public bool WaitIdle(int milliseconds = 10000)
        {
            return this.idle.Wait(milliseconds);
        }

        public void SetVariable(string name, object value)
        {
            lock (this.variables)
            {
                if (value == null)
                    this.variables.Remove(name);
                else
                    this.variables[name] = value;
            }
        }

        public string GetVariable(string name)
        {
            lock (this.variables)
            {
                object value;
                return this.variables.TryGetValue(name, out value) ? value.ToString() : null;
            }
        }

        #region variables

        public int GetVariableNumeric(string wzVariable, out long pllValue)
        {
            string value = this.GetVariable(wzVariable);
            pllValue = 0;
            if (value == null)
                return E_NOTFOUND;
            return long.TryParse(value, out pllValue) ? 0 : E_INVALIDARG;
        }

        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            string value = this.GetVariable(wzVariable);
            if (value == null)
                return E_NOTFOUND;
            if (wzValue == IntPtr.Zero || pcchValue < value.Length + 1)
            {
                pcchValue = value.Length + 1;
                return E_MOREDATA;
            }
            Marshal.Copy((value + "\0").ToCharArray(), 0, wzValue, value.Length + 1);
            pcchValue = value.Length;
            return 0;
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            string value = this.GetVariable(wzVariable);
            pqwValue = 0;
            Version version;
            if (value == null)
                return E_NOTFOUND;
            if (!Version.TryParse(value, out version))
                return E_INVALIDARG;
            pqwValue = VersionToLong(version);
            return 0;
        }

        public void SetVariableNumeric(string wzVariable, long llValue)
        {
            this.SetVariable(wzVariable, llValue);
        }

        public void SetVariableString(string wzVariable, IntPtr wzValue)
        {
            this.SetVariable(wzVariable, wzValue == IntPtr.Zero ? null : Marshal.PtrToStringUni(wzValue));
        }

        public void SetVariableVersion(string wzVariable, long qwValue)
        {
            this.SetVariable(wzVariable, new Version((int)(qwValue >> 48 & 0xFFFF), (int)(qwValue >> 32 & 0xFFFF), (int)(qwValue >> 16 & 0xFFFF), (int)(qwValue & 0xFFFF)));
        }

        /// <summary>
        /// Replaces each [Name] with the variable's value; an unknown variable gives an empty text.
        /// </summary>
        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            if (wzIn == null)
                return E_INVALIDARG;
            string result = Regex.Replace(wzIn, @"\[([^\[\]]+)\]", m => this.GetVariable(m.Groups[1].Value) ?? "");
            if (pcchOut < result.Length + 1)
            {
                pcchOut = result.Length + 1;
                return E_MOREDATA;
            }
            wzOut.Clear().Append(result);
            pcchOut = result.Length;
            return 0;
        }

        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            // This stub throws NotSupportedException, unlike Burn, which returns the text with its
            // square brackets escaped so that FormatString leaves them as they are.
            throw new NotSupportedException();
        }

        public void EvaluateCondition(string wzCondition, out bool pf)
        {
            // This stub throws NotSupportedException, unlike Burn, which evaluates the condition
            // against the bundle's variables and returns the result in pf.
            throw new NotSupportedException();
        }

        #endregion

        public void GetPackageCount(out int pcPackages)
        {
            pcPackages = this.Chain.Count;
        }

        public void Log(LogLevel level, string wzMessage)
        {
            // Writes to the console in this stub; Burn writes the message to the bundle's log
            // file.
            Console.WriteLine("[" + level + "] " + wzMessage);
        }

        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult)
        {
            pnResult = 0;
        }

        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult)
        {
            pnResult = 0;
        }

        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash)
        {
            // Throws in this stub, unlike Burn, which records the update bundle to be used.
            throw new NotSupportedException();
        }

        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath)
        {
            // Throws in this stub, unlike Burn, which sets the local path that the package's or
            // container's payload is taken from.
            throw new NotSupportedException();
        }

        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword)
        {
            // Throws in this stub, unlike Burn, which sets the URL and credentials that the
            // payload is downloaded with.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Does nothing in this stub; Burn closes the bundle's splash screen.
        /// </summary>
        public void CloseSplashScreen()
        {
        }

        public int Elevate(IntPtr hwndParent)
        {
            // Returns success without elevating, unlike Burn, which starts its elevated companion
            // process and may show a UAC prompt.
            return 0;
        }

        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout)
        {
            // Throws in this stub, unlike Burn, which launches the approved executable with the
            // arguments given.
            throw new NotSupportedException();
        }

        public void Quit(int dwExitCode)
        {
            this.ExitCode = dwExitCode;
            this.Quitted.Set();
        }

        #region detect, plan, apply

        public void Detect(IntPtr hwndParent)
        {
            // Package, feature and related-bundle states come from Chain and RelatedBundles in
            // memory, not from the machine as in Burn.
            this.Post(() =>
            {
                IBootstrapperApplication ba = this.Application;
                ba.OnDetectBegin(this.Installed, this.Chain.Count);
                Version own = new Version(this.GetVariable("WixBundleVersion") ?? "0.0.0.0");
                foreach (StandInRelatedBundle related in this.RelatedBundles)
                {
                    RelatedOperation operation = related.Version > own ? RelatedOperation.Downgrade
                        : related.Version < own ? RelatedOperation.MajorUpgrade : RelatedOperation.None;
                    ba.OnDetectRelatedBundle(related.Id, related.Relation, related.Tag, true, VersionToLong(related.Version), operation);
                }
                foreach (StandInPackage package in this.Chain)
                {
                    ba.OnDetectPackageBegin(package.Id);
                    foreach (KeyValuePair<string, FeatureState> feature in package.Features)
                        ba.OnDetectMsiFeature(package.Id, feature.Key, feature.Value);
                    ba.OnDetectPackageComplete(package.Id, 0, package.State);
                }
                ba.OnDetectComplete(0);
            });
        }

        public void Plan(LaunchAction action)
        {
            this.Post(() =>
            {
                IBootstrapperApplication ba = this.Application;
                this.PlannedAction = action;
                if (ba.OnPlanBegin(this.Chain.Count) == Result.Cancel)
                {
                    ba.OnPlanComplete(E_USEREXIT);
                    return;
                }
                Version own = new Version(this.GetVariable("WixBundleVersion") ?? "0.0.0.0");
                foreach (StandInRelatedBundle related in this.RelatedBundles)
                {
                    // An older bundle of the upgrade relation is removed by an install, as Burn's
                    // major upgrade does; anything else is left alone unless the BA asks.
                    RequestState state = (related.Relation == RelationType.Upgrade && related.Version < own
                        && action != LaunchAction.Uninstall && action != LaunchAction.Layout) ? RequestState.Absent : RequestState.None;
                    ba.OnPlanRelatedBundle(related.Id, ref state);
                    related.Requested = state;
                }
                foreach (StandInPackage package in this.Chain)
                {
                    bool present = package.State == PackageState.Present || package.State == PackageState.Superseded;
                    RequestState state = DefaultRequest(action, present);
                    if (ba.OnPlanPackageBegin(package.Id, ref state) == Result.Cancel)
                    {
                        ba.OnPlanComplete(E_USEREXIT);
                        return;
                    }
                    package.Requested = state;
                    package.RequestedFeatures.Clear();
                    foreach (KeyValuePair<string, FeatureState> feature in package.Features)
                    {
                        FeatureState featureState = state == RequestState.Absent ? FeatureState.Absent
                            : (state == RequestState.Present || state == RequestState.Repair) ? feature.Value : FeatureState.Unknown;
                        ba.OnPlanMsiFeature(package.Id, feature.Key, ref featureState);
                        package.RequestedFeatures[feature.Key] = featureState;
                    }
                    package.Execute = ExecuteAction(package, state, present);
                    ActionState rollback = package.Execute == ActionState.Install ? ActionState.Uninstall
                        : package.Execute == ActionState.Uninstall ? ActionState.Install : ActionState.None;
                    ba.OnPlanPackageComplete(package.Id, 0, package.State, state, package.Execute, rollback);
                }
                ba.OnPlanComplete(0);
            });
        }

        public void Apply(IntPtr hwndParent)
        {
            this.Post(() =>
            {
                IBootstrapperApplication ba = this.Application;
                if (ba.OnApplyBegin() == Result.Cancel)
                {
                    ba.OnApplyComplete(E_USEREXIT, ApplyRestart.None);
                    return;
                }
                bool layout = this.PlannedAction == LaunchAction.Layout;
                List<StandInPackage> toCache = this.Chain.Where(p => layout || (!p.Cached
                    && (p.Requested == RequestState.Cache || p.Execute == ActionState.Install || p.Execute == ActionState.Repair))).ToList();
                List<StandInPackage> toExecute = layout ? new List<StandInPackage>() : this.Chain.Where(p => p.Execute != ActionState.None).ToList();
                ba.OnApplyPhaseCount((toCache.Count > 0 ? 1 : 0) + (toExecute.Count > 0 ? 1 : 0));

                // Kept so that a cancel rolls the recorded states back.
                var before = this.Chain.ToDictionary(p => p, p => new KeyValuePair<PackageState, Dictionary<string, FeatureState>>(p.State, new Dictionary<string, FeatureState>(p.Features)));
                int status = this.Cache(ba, toCache, layout);
                if (status == 0)
                    status = this.Execute(ba, toExecute);
                if (status != 0)
                {
                    foreach (var kept in before)
                    {
                        kept.Key.State = kept.Value.Key;
                        kept.Key.Features.Clear();
                        foreach (var feature in kept.Value.Value)
                            kept.Key.Features[feature.Key] = feature.Value;
                    }
                }
                else if (!layout)
                {
                    this.RelatedBundles.RemoveAll(r => r.Requested == RequestState.Absent);
                    this.Installed = this.PlannedAction != LaunchAction.Uninstall;
                }
                // Always reports that no restart is needed, unlike Burn, which reports one when a
                // package asks for it.
                ba.OnApplyComplete(status, ApplyRestart.None);
            });
        }

        private int Cache(IBootstrapperApplication ba, List<StandInPackage> packages, bool layout)
        {
            if (packages.Count == 0)
                return 0;
            ba.OnCacheBegin();
            if (layout)
            {
                // The bundle itself is laid out beside its packages.
                string layoutDirectory = this.GetVariable("WixBundleLayoutDirectory");
                string source = this.GetVariable("WixBundleOriginalSource");
                // Unlike Burn, which also copies each package's payloads into the layout folder,
                // this stub copies only the bundle file.
                Directory.CreateDirectory(layoutDirectory);
                string target = Path.Combine(layoutDirectory, Path.GetFileName(source ?? ""));
                if (File.Exists(source) && !File.Exists(target))
                    File.Copy(source, target);
            }
            for (int i = 0; i < packages.Count; i++)
            {
                StandInPackage package = packages[i];
                if (ba.OnCachePackageBegin(package.Id, 1, 0) == Result.Cancel
                    || ba.OnCacheAcquireBegin(package.Id, null, CacheOperation.Copy, package.Id) == Result.Cancel
                    || ba.OnCacheAcquireProgress(package.Id, null, 1, 1, (i + 1) * 100 / packages.Count) == Result.Cancel
                    || ba.OnCacheAcquireComplete(package.Id, null, 0, 0) == Result.Cancel)
                {
                    ba.OnCacheComplete(E_USEREXIT);
                    return E_USEREXIT;
                }
                package.Cached = true;
                ba.OnCachePackageComplete(package.Id, 0, 0);
            }
            ba.OnCacheComplete(0);
            return 0;
        }

        private int Execute(IBootstrapperApplication ba, List<StandInPackage> packages)
        {
            if (packages.Count == 0)
                return 0;
            ba.OnExecuteBegin(packages.Count);
            for (int i = 0; i < packages.Count; i++)
            {
                StandInPackage package = packages[i];
                int overall = (i + 1) * 100 / packages.Count;
                if (ba.OnExecutePackageBegin(package.Id, true) == Result.Cancel
                    || ba.OnExecuteProgress(package.Id, 100, overall) == Result.Cancel
                    || ba.OnProgress(100, overall) == Result.Cancel)
                {
                    ba.OnExecuteComplete(E_USEREXIT);
                    return E_USEREXIT;
                }
                bool removed = package.Execute == ActionState.Uninstall;
                package.State = removed ? PackageState.Absent : PackageState.Present;
                foreach (string featureId in package.Features.Keys.ToList())
                {
                    FeatureState requested;
                    package.Features[featureId] = removed ? FeatureState.Absent
                        : package.RequestedFeatures.TryGetValue(featureId, out requested) && requested != FeatureState.Unknown ? requested : package.Features[featureId];
                }
                ba.OnExecutePackageComplete(package.Id, 0, ApplyRestart.None, 0);
            }
            ba.OnExecuteComplete(0);
            return 0;
        }

        private static RequestState DefaultRequest(LaunchAction action, bool present)
        {
            switch (action)
            {
                case LaunchAction.Install:
                    return RequestState.Present;
                case LaunchAction.Modify:
                    return present ? RequestState.Present : RequestState.None;
                case LaunchAction.Repair:
                    return present ? RequestState.Repair : RequestState.None;
                case LaunchAction.Uninstall:
                    return present ? RequestState.Absent : RequestState.None;
                case LaunchAction.Layout:
                case LaunchAction.Cache:
                    return RequestState.Cache;
                default:
                    return RequestState.None;
            }
        }

        private static ActionState ExecuteAction(StandInPackage package, RequestState state, bool present)
        {
            switch (state)
            {
                case RequestState.Present:
                    if (!present)
                        return ActionState.Install;
                    return package.RequestedFeatures.Any(f => f.Value != FeatureState.Unknown && f.Value != package.Features[f.Key]) ? ActionState.Modify : ActionState.None;
                case RequestState.Repair:
                    return present ? ActionState.Repair : ActionState.Install;
                case RequestState.Absent:
                    return present ? ActionState.Uninstall : ActionState.None;
                default:
                    return ActionState.None;
            }
        }

        #endregion

        public static long VersionToLong(Version version)
        {
            return ((long)(ushort)version.Major << 48) | ((long)(ushort)version.Minor << 32)
                | ((long)(ushort)Math.Max(version.Build, 0) << 16) | (long)(ushort)Math.Max(version.Revision, 0);
        }

        private void Post(Action operation)
        {
            lock (this.idle)
            {
                this.pending++;
                this.idle.Reset();
            }
            this.queue.Add(operation);
        }

        private void RunQueue()
        {
            foreach (Action operation in this.queue.GetConsumingEnumerable())
            {
                try
                {
                    operation();
                }
                catch (Exception ex)
                {
                    // Burn gets a failed HRESULT back from a BA callback that throws; the
                    // operation stops there.
                    this.Log(LogLevel.Error, "BA callback failed: " + ex.GetType().Name + ": " + ex.Message);
                }
                lock (this.idle)
                {
                    if (--this.pending == 0)
                        this.idle.Set();
                }
            }
        }
    }
}
