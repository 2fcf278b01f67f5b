/*
 * Holds one MSI feature's id, its package id, and its requested and current states.
 */
namespace Setup.Bootstrapper.InstallData
{
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using System.ComponentModel;

    public class MsiFeature
    {
        public string FeatureId { get; set; }

        public string PackageId { get; set; }

        /// <summary>
        /// DefaultValue only marks a default for designers and serializers; it never assigns the
        /// property.
        /// </summary>
        [DefaultValue(FeatureState.Unknown)]
        public FeatureState RequestedState { get; set; }

        [DefaultValue(FeatureState.Unknown)]
        public FeatureState State { get; set; }
    }
}
