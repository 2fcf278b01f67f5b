namespace Setup.Bootstrapper.InstallData
{
    using System.Collections.Generic;

    /// <summary>
    /// The packages found at detection.
    /// </summary>
    public class BundlePackageList : List<BundlePackage>
    {
        /// <summary>
        /// The package with the id given, or null.
        /// </summary>
        public BundlePackage FindBundlePackage(string packageId)
        {
            return this.Find(o => o.PackageId == packageId);
        }
    }
}
