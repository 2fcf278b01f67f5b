/*
 * Keeps a flat list of bundles related to this one, each with an id, a version and a type, and
 * offers filtered views of it by type. AddRelatedBundle turns a tag string into a BundleType and
 * appends a record. Each typed view is a LINQ query run when it is enumerated, so it also shows
 * records added later, as long as the list is not replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace Setup.Bootstrapper
{
    public class RelatedBundleManager2
    {

        #region bundle data storage
        public class CkBundleData
        {
            /// <summary>
            /// Current version version string
            /// </summary>
            public const string currentVersionDef = "CURVER";

            /// <summary>
            /// Starts as Version(), so BundleVersionStr reads "0.0" until a version is set.
            /// </summary>
            private Version bundleVersion = new Version();

            public Version BundleVersion { get {return bundleVersion;} set{bundleVersion=value;}}
            public string BundleVersionStr
            {
                get{return bundleVersion.ToString();}
                set{bundleVersion = new Version((currentVersionDef == value) ?BraviRa.Model.BundleVersion: value);}
            }
            public string BundleId { get; set;}
            /// <summary>
            /// The attribute does not set the value, so a new record is Install, the enum's zero
            /// value, until BundleType is assigned.
            /// </summary>
            [DefaultValue(BundleType.Unknown)]
            public BundleType BundleType { get; set; }
            
        }

        public enum BundleType
        {
            Install,
            ServicePack,
            Hotfix,
            AddonSkInstall,
            SzdcInstall,
            Unknown
        }

        /// <summary>
        /// List of detected install updates
        /// </summary>
        private List<CkBundleData> relatedBundlesList = new List<CkBundleData>();
        public List<CkBundleData> RelatedBundlesList
        { 
            get{return relatedBundlesList;}
            set{relatedBundlesList = value;}
        }

        public IEnumerable <CkBundleData> RelatedBundlesInstallList
        {
            get{return RelatedBundlesList.Where(o=>o.BundleType == BundleType.Install );}
        }

        public IEnumerable <CkBundleData> RelatedBundlesServicePackList
        {
            get{return RelatedBundlesList.Where(o=>o.BundleType == BundleType.ServicePack );}
        }

        public IEnumerable <CkBundleData> RelatedBundlesHotfixList
        {
            get{return RelatedBundlesList.Where(o=>o.BundleType == BundleType.Hotfix );}
        }
 
        public IEnumerable<CkBundleData> RelatedBundlesAddonSkInstallList {
            get {return RelatedBundlesList.Where(o=>o.BundleType == BundleType.AddonSkInstall);}
        }
        public IEnumerable<CkBundleData> RelatedBundlesSzdcInstallList {
            get {return RelatedBundlesList.Where(o=>o.BundleType == BundleType.SzdcInstall);}
        }

        #endregion

        #region public methods
        public static BundleType GetBundleType(String bundleTypeStr)
        {
            BundleType bt = BundleType.Unknown;
            // Parsing is case-sensitive on member names. A null or unmatched tag gives Unknown,
            // while a numeric string such as "1" parses to ServicePack.
            if (!Enum.TryParse<BundleType>(bundleTypeStr, out bt))
            {
                bt= BundleType.Unknown;
            }
            return bt;
        }

        public void AddRelatedBundle(String bundleId, System.Version bundleVersion, String bundleTag)
        {

            // Ids are not checked for duplicates, so each call appends a new record.
            RelatedBundlesList.Add( new CkBundleData(){BundleId=bundleId, BundleVersion=bundleVersion, BundleType = GetBundleType(bundleTag)});

        }
        #endregion

    }
}
