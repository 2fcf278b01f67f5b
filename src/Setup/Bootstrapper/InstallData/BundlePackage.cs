namespace Setup.Bootstrapper.InstallData
{
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// A package of the bundle's chain as found at detection, with the user's request for it and
    /// its MSI features.
    /// </summary>
    public class BundlePackage
    {
        private List<MsiFeature> msiFeatures = new List<MsiFeature>();

        public string PackageId { get; set; }

        [DefaultValue(PackageState.Unknown)]
        public PackageState State { get; set; }

        /// <summary>
        /// True once the request below was set, so that planning overrides the engine's default.
        /// </summary>
        [DefaultValue(false)]
        public bool IsEditRequestState { get; set; }

        [DefaultValue(false)]
        public bool RequestedPresent { get; set; }

        [DefaultValue(false)]
        public bool RequestedRepair { get; set; }

        [DefaultValue(false)]
        public bool RequestedReinstall { get; set; }

        /// <summary>
        /// The feature with the id given, or null.
        /// </summary>
        public MsiFeature FindMsiFeature(string featureId)
        {
            return this.msiFeatures.Find(o => o.FeatureId == featureId);
        }

        public void AddMsiFeature(MsiFeature msiFeature)
        {
            this.msiFeatures.Add(msiFeature);
        }
    }
}
