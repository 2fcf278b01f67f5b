/*
 * Holds the fixed names and numbers the setup bootstrapper works with: package ids, feature ids,
 * names of bundle variables, bundle tag values, supported culture names, integer settings and help
 * links for each language. Every member except supportLanguages is a const, so nothing here holds
 * state or needs calls in any order. The class has no access modifier and is therefore internal to
 * this assembly. C# copies a const value into each place that uses it at compile time, so an
 * edited value takes effect only once the code that reads it is rebuilt.
 */
namespace Setup.Bootstrapper
{
    /// <summary>
    /// Only constants and one read-only array, with no methods. The prefixes group the members:
    /// packageId_, featureId_, variable_, bundleTag and Hyperlink.
    /// </summary>
    class InstallDefine
    {
        /// <summary>
        /// Each package id string is the constant name after "packageId_" plus "_package". For
        /// example, packageId_BraviRaseSkPatch holds "BraviRaseSkPatch_package". Code that compares
        /// ids sees only the string, so renaming a constant leaves the id unchanged, while editing
        /// a string changes what it matches.
        /// </summary>
        public const string packageId_AdvanceCAD_Cz = "AdvanceCAD_Cz_package";
        public const string packageId_AdvanceCAD_En = "AdvanceCAD_En_package";
        public const string packageId_AdvanceCAD_Pl = "AdvanceCAD_Pl_package";
        /// <summary>
        /// This family has separate Cz, En and Pl packages but only one Patch package for all of
        /// them, and it has no Sk or Hotfix variants.
        /// </summary>
        public const string packageId_AdvanceCAD_Patch = "AdvanceCAD_Patch_package";

        /// <summary>
        /// From here the families follow one grid: a base, a Patch and a Hotfix package for each of
        /// Cz, En, Pl and Sk. That gives twelve ids per family.
        /// </summary>
        public const string packageId_BraviRaseCz = "BraviRaseCz_package";
        public const string packageId_BraviRaseEn = "BraviRaseEn_package";
        public const string packageId_BraviRasePl = "BraviRasePl_package";
        public const string packageId_BraviRaseSk = "BraviRaseSk_package";

        /// <summary>
        /// The Patch ids put "Patch" after the language code, giving "BraviRaseCzPatch_package" and
        /// not "BraviRasePatchCz_package".
        /// </summary>
        public const string packageId_BraviRaseCzPatch = "BraviRaseCzPatch_package";
        public const string packageId_BraviRaseEnPatch = "BraviRaseEnPatch_package";
        public const string packageId_BraviRasePlPatch = "BraviRasePlPatch_package";
        public const string packageId_BraviRaseSkPatch = "BraviRaseSkPatch_package";

        /// <summary>
        /// The Hotfix ids use the same order as Patch, with the language code first and then
        /// "Hotfix".
        /// </summary>
        public const string packageId_BraviRaseCzHotfix = "BraviRaseCzHotfix_package";
        public const string packageId_BraviRaseEnHotfix = "BraviRaseEnHotfix_package";
        public const string packageId_BraviRasePlHotfix = "BraviRasePlHotfix_package";
        public const string packageId_BraviRaseSkHotfix = "BraviRaseSkHotfix_package";

        /// <summary>
        /// These lines open the QuabevanPlus families (Lang, Db, RcBase and RcLang), each with the
        /// full four-language grid of base, Patch and Hotfix.
        /// </summary>
        public const string packageId_QuabevanPlusLangCz = "QuabevanPlusLangCz_package";
        public const string packageId_QuabevanPlusLangEn = "QuabevanPlusLangEn_package";
        public const string packageId_QuabevanPlusLangPl = "QuabevanPlusLangPl_package";
        public const string packageId_QuabevanPlusLangSk = "QuabevanPlusLangSk_package";

        public const string packageId_QuabevanPlusLangCzPatch = "QuabevanPlusLangCzPatch_package";
        public const string packageId_QuabevanPlusLangEnPatch = "QuabevanPlusLangEnPatch_package";
        public const string packageId_QuabevanPlusLangPlPatch = "QuabevanPlusLangPlPatch_package";
        public const string packageId_QuabevanPlusLangSkPatch = "QuabevanPlusLangSkPatch_package";


        public const string packageId_QuabevanPlusLangCzHotfix = "QuabevanPlusLangCzHotfix_package";
        public const string packageId_QuabevanPlusLangEnHotfix = "QuabevanPlusLangEnHotfix_package";
        public const string packageId_QuabevanPlusLangPlHotfix = "QuabevanPlusLangPlHotfix_package";
        public const string packageId_QuabevanPlusLangSkHotfix = "QuabevanPlusLangSkHotfix_package";

        public const string packageId_QuabevanPlusDbCz = "QuabevanPlusDbCz_package";
        public const string packageId_QuabevanPlusDbEn = "QuabevanPlusDbEn_package";
        public const string packageId_QuabevanPlusDbPl = "QuabevanPlusDbPl_package";
        public const string packageId_QuabevanPlusDbSk = "QuabevanPlusDbSk_package";
        /// <summary>
        /// This id sits in the Db base group, but it exists only for Cz and has no Patch or Hotfix
        /// counterpart.
        /// </summary>
        public const string packageId_QuabevanPlusSzdcCz = "QuabevanPlusSzdcCz_package";

        public const string packageId_QuabevanPlusDbCzPatch = "QuabevanPlusDbCzPatch_package";
        public const string packageId_QuabevanPlusDbEnPatch = "QuabevanPlusDbEnPatch_package";
        public const string packageId_QuabevanPlusDbPlPatch = "QuabevanPlusDbPlPatch_package";
        public const string packageId_QuabevanPlusDbSkPatch = "QuabevanPlusDbSkPatch_package";

        public const string packageId_QuabevanPlusDbCzHotfix = "QuabevanPlusDbCzHotfix_package";
        public const string packageId_QuabevanPlusDbEnHotfix = "QuabevanPlusDbEnHotfix_package";
        public const string packageId_QuabevanPlusDbPlHotfix = "QuabevanPlusDbPlHotfix_package";
        public const string packageId_QuabevanPlusDbSkHotfix = "QuabevanPlusDbSkHotfix_package";

        public const string packageId_QuabevanPlusRcBaseCz = "QuabevanPlusRcBaseCz_package";
        public const string packageId_QuabevanPlusRcBaseEn = "QuabevanPlusRcBaseEn_package";
        public const string packageId_QuabevanPlusRcBasePl = "QuabevanPlusRcBasePl_package";
        public const string packageId_QuabevanPlusRcBaseSk = "QuabevanPlusRcBaseSk_package";

        public const string packageId_QuabevanPlusRcBaseCzPatch = "QuabevanPlusRcBaseCzPatch_package";
        public const string packageId_QuabevanPlusRcBaseEnPatch = "QuabevanPlusRcBaseEnPatch_package";
        public const string packageId_QuabevanPlusRcBasePlPatch = "QuabevanPlusRcBasePlPatch_package";
        public const string packageId_QuabevanPlusRcBaseSkPatch = "QuabevanPlusRcBaseSkPatch_package";

        public const string packageId_QuabevanPlusRcBaseCzHotfix = "QuabevanPlusRcBaseCzHotfix_package";
        public const string packageId_QuabevanPlusRcBaseEnHotfix = "QuabevanPlusRcBaseEnHotfix_package";
        public const string packageId_QuabevanPlusRcBasePlHotfix = "QuabevanPlusRcBasePlHotfix_package";
        public const string packageId_QuabevanPlusRcBaseSkHotfix = "QuabevanPlusRcBaseSkHotfix_package";

        public const string packageId_QuabevanPlusRcLangCz = "QuabevanPlusRcLangCz_package";
        public const string packageId_QuabevanPlusRcLangEn = "QuabevanPlusRcLangEn_package";
        public const string packageId_QuabevanPlusRcLangPl = "QuabevanPlusRcLangPl_package";
        public const string packageId_QuabevanPlusRcLangSk = "QuabevanPlusRcLangSk_package";

        public const string packageId_QuabevanPlusRcLangCzPatch = "QuabevanPlusRcLangCzPatch_package";
        public const string packageId_QuabevanPlusRcLangEnPatch = "QuabevanPlusRcLangEnPatch_package";
        public const string packageId_QuabevanPlusRcLangPlPatch = "QuabevanPlusRcLangPlPatch_package";
        public const string packageId_QuabevanPlusRcLangSkPatch = "QuabevanPlusRcLangSkPatch_package";

        public const string packageId_QuabevanPlusRcLangCzHotfix = "QuabevanPlusRcLangCzHotfix_package";
        public const string packageId_QuabevanPlusRcLangEnHotfix = "QuabevanPlusRcLangEnHotfix_package";
        public const string packageId_QuabevanPlusRcLangPlHotfix = "QuabevanPlusRcLangPlHotfix_package";
        public const string packageId_QuabevanPlusRcLangSkHotfix = "QuabevanPlusRcLangSkHotfix_package";

        /// <summary>
        /// This family exists only for Cz and has a base and a Patch package but no Hotfix.
        /// </summary>
        public const string packageId_GrVfkImportCz = "GrVfkImportCz_package";
        public const string packageId_GrVfkImportCzPatch = "GrVfkImportCzPatch_package";


        /// <summary>
        /// The following ids (Prepare, AbProtect) stand alone and have no language or update
        /// variants.
        /// </summary>
        public const string packageId_QuabevanPlusPrepare = "QuabevanPlusPrepare_package";

        public const string packageId_AbProtect = "AbProtect_package";

        /// <summary>
        /// These two families (AbSoftlock, LicenseServer) come in Cz, En and Pl only, with no Sk,
        /// Patch or Hotfix ids.
        /// </summary>
        public const string packageId_AbSoftlockCz = "AbSoftlockCz_package";
        public const string packageId_AbSoftlockEn = "AbSoftlockEn_package";
        public const string packageId_AbSoftlockPl = "AbSoftlockPl_package";

        public const string packageId_LicenseServerCz = "LicenseServerCz_package";
        public const string packageId_LicenseServerEn = "LicenseServerEn_package";
        public const string packageId_LicenseServerPl = "LicenseServerPl_package";
       

        /// <summary>
        /// The "_update" id keeps its underscore in the string, matching the constant name after
        /// the prefix.
        /// </summary>
        public const string packageId_QuabevanPlusGTC = "QuabevanPlusGTC_package";
        public const string packageId_QuabevanPlusGTC_update = "QuabevanPlusGTC_update_package";
        #region FeatureId

        /// <summary>
        /// Unlike the package ids, feature id strings do not repeat the constant names. For
        /// example, featureId_CkBasic holds "QuabevanBasicFeature", so a search for a value must
        /// use the string and not the name.
        /// </summary>
        public const string featureId_CkRc = "QuabevanRcFeature";
        public const string featureId_CkBasic = "QuabevanBasicFeature";
        public const string featureId_CkArch = "QuabevanArchFeature";
        public const string featureId_CkMep = "QuabevanMepFeature";
        /// <summary>
        /// UserData and Reinstall have no product prefix in their strings.
        /// </summary>
        public const string featureId_UserData = "UserData";
        public const string featureId_Reinstall = "ReinstallFeature";

        #endregion FeatureId

        /// <summary>
        /// Each variable name is the constant name after "variable_", so variable_CkModules holds
        /// "CkModules". Two exceptions follow below.
        /// </summary>
        public const string variable_CkLanguage = "CkLanguage";
        public const string variable_CkModules = "CkModules";
        public const string variable_CkInstallFolder = "CkInstallFolder";
        public const string variable_CkLibraryFolder = "CkLibraryFolder";
        public const string variable_CkLibraryType = "CkLibraryType";
        public const string variable_CkInstallCkSubFolder = "CkInstallCkSubFolder";
        public const string variable_CkInstallRcSubFolder = "CkInstallRcSubFolder";
        /// <summary>
        /// The PreviousVer names pair with the current-install names above: the same stem with
        /// "PreviousVer" added.
        /// </summary>
        public const string variable_CkInstallFolderPreviousVer = "CkInstallFolderPreviousVer";

        public const string variable_CkVersionPreviousVer = "CkVersionPreviousVer";

        /// <summary>
        /// Language-pack version names exist for all four languages, once for the Ck packs and once
        /// for the Rc packs.
        /// </summary>
        public const string variable_CkLangPackCzVersionPreviousVer = "CkLangPackCzVersionPreviousVer";
        public const string variable_CkLangPackEnVersionPreviousVer = "CkLangPackEnVersionPreviousVer";
        public const string variable_CkLangPackPlVersionPreviousVer = "CkLangPackPlVersionPreviousVer";
        public const string variable_CkLangPackSkVersionPreviousVer = "CkLangPackSkVersionPreviousVer";

        public const string variable_RcLangPackCzVersionPreviousVer = "RcLangPackCzVersionPreviousVer";
        public const string variable_RcLangPackEnVersionPreviousVer = "RcLangPackEnVersionPreviousVer";
        public const string variable_RcLangPackPlVersionPreviousVer = "RcLangPackPlVersionPreviousVer";
        public const string variable_RcLangPackSkVersionPreviousVer = "RcLangPackSkVersionPreviousVer";

        /// <summary>
        /// The Ck folder names and the CkRc names below form matching sets of program-data folder,
        /// backup folder name and backup path.
        /// </summary>
        public const string variable_CkProductCkInstallFolder = "CkProductCkInstallFolder";
        public const string variable_CkProductRcInstallFolder = "CkProductRcInstallFolder";
        public const string variable_CkProgramDataFolder = "CkProgramDataFolder";
        public const string variable_CkBackupFolderName = "CkBackupFolderName";
        public const string variable_CkProgramDataFolderBackup = "CkProgramDataFolderBackup";

        public const string variable_CkRcProgramDataFolder = "CkRcProgramDataFolder";
        public const string variable_CkRcBackupFolderName = "CkRcBackupFolderName";
        public const string variable_CkRcProgramDataFolderBackup = "CkRcProgramDataFolderBackup";

        /// <summary>
        /// variable_CkSoftlockModules stands apart from the CkModules name above and holds its own
        /// string.
        /// </summary>
        public const string variable_CkSoftlockModules = "CkSoftlockModules";

        /// <summary>
        /// These two break the naming rule. variable_LayoutDirectory holds
        /// "WixBundleLayoutDirectory" and variable_ProductName holds "WixBundleName", both names of
        /// variables that WiX Burn defines itself.
        /// </summary>
        public const string variable_LayoutDirectory = "WixBundleLayoutDirectory";
        public const string variable_ProductName = "WixBundleName";

        /// <summary>
        /// From here to the Wix names, the strings again equal the constant names after the prefix.
        /// </summary>
        public const string variable_CkBundleProductName = "CkBundleProductName";
        public const string variable_CkAdvanceCadVersion = "CkAdvanceCadVersion";

        /// <summary>
        /// Three AdvanceCad names share one stem and differ by the suffix Patch, Installed or
        /// InstallDir.
        /// </summary>
        public const string variable_CkAdvanceCadVersionPatch = "CkAdvanceCadVersionPatch";
        public const string variable_CkAdvanceCadVersionInstalled = "CkAdvanceCadVersionInstalled";
        public const string variable_CkAdvanceCadInstallDir = "CkAdvanceCadInstallDir";

        /// <summary>
        /// These strings match WiX Burn's built-in bundle variables, so their values come from Burn
        /// and not from this code.
        /// </summary>
        public const string variable_WixBundleVersion = "WixBundleVersion";
        public const string variable_WixBundleTag = "WixBundleTag";

        /// <summary>
        /// Both original-source names are also Burn built-in variable names.
        /// </summary>
        public const string variable_WixBundleOriginalSource = "WixBundleOriginalSource";
        public const string variable_WixBundleOriginalSourceFolder = "WixBundleOriginalSourceFolder";
      
        /// <summary>
        /// The three Ck names here (service-pack mode and the two compile flags) are not in the
        /// Burn built-in set.
        /// </summary>
        public const string variable_CkSetupModeServicePack = "CkSetupModeServicePack";


        public const string variable_CkIsAddonsSkCompile = "CkIsAddonsSkCompile";
        public const string variable_CkIsSzdcCompile = "CkIsSzdcCompile";

        /// <summary>
        /// Five bundle tag values. Which one applies is decided outside this class, and any
        /// comparison against them is against these exact strings, including their capitals.
        /// </summary>
        public const string  bundleTagInstall = "Install";
        public const string bundleTagServicePack = "ServicePack";
        public const string bundleTagHotfix = "Hotfix";
        public const string bundleTagInstallAddonSk = "AddonSkInstall";
        public const string bundleTagInstallSZDC = "SzdcInstall";

        /// <summary>
        /// supportLanguages can name the Lang constants declared below because consts are fixed at
        /// compile time, so order does not affect how the array starts out. It holds three entries:
        /// supportLanguages[0] is "en-US", then "cs-CZ" and "pl-PL".
        /// </summary>
        public static readonly string[] supportLanguages = { LangEn, LangCz, LangPl };

        /// <summary>
        /// The culture names use the language-region form, for example "cs-CZ" for LangCz.
        /// </summary>
        public const string LangEn = "en-US";
        public const string LangCz = "cs-CZ";
        public const string LangPl = "pl-PL";
        /// <summary>
        /// LangSk is declared with the other culture names but is not in supportLanguages, so a
        /// loop over that array never reaches it.
        /// </summary>
        public const string LangSk = "sk-sk";

        /// <summary>
        /// These are plain integer settings, and only the code that reads them gives them meaning.
        /// </summary>
        public const int licenceProdVersion = 200;

        /// <summary>
        /// The three time values are ints, with timeLicenceShow the largest of them.
        /// </summary>
        public const int timeSplashScreen = 1500;

        public const int timeChangeTitleBar = 5000;
        public const int timeLicenceShow = 60000;

        /// <summary>
        /// Help links are named by slot (A1 to A3, B1 to B4, C1 and C2) plus a language suffix. The
        /// Cz set also has _SZDC variants for A1 and C1, which the En and Pl sets lack.
        /// </summary>
        public const string HyperlinkCK_A1_Cz = "https://youtu.be/cehhskOH-zM";
        public const string HyperlinkCK_A1_Cz_SZDC = "https://www.youtube.com/watch?v=GWhES58V9DI";
        public const string HyperlinkCK_A2_Cz = "http://www.product.example/cz/member/video/";
        public const string HyperlinkCK_A3_Cz = "http://www.product.example/cz/member/events/";

        public const string HyperlinkCK_B1_Cz = "http://www.product.example/cz/podpora.html";
        public const string HyperlinkCK_B2_Cz = "http://helpdesk.product.example/";
        public const string HyperlinkCK_B3_Cz = "http://www.forum.example/"; 
        public const string HyperlinkCK_B4_Cz = "http://www.product.example/cz/member/files/";


        /// <summary>
        /// C1 links carry percent-encoded characters and must be kept as written, because decoding
        /// them would change the string.
        /// </summary>
        public const string HyperlinkCK_C1_Cz = "https://storage.example/CADKONplus/document/2024/Novinky%20QUABEVAN%2B%202024.pdf"; 
        public const string HyperlinkCK_C1_Cz_SZDC = "http://storage.example/CADKONplus/document/2020/Novinky%20QUABEVAN%2B%202020%20S%C5%BDDC.pdf";
        public const string HyperlinkCK_C2_Cz = "http://www.product.example/cz/member/files/";

        /// <summary>
        /// The En set covers the same slots as Cz, but A3 and B3 hold empty strings.
        /// </summary>
        public const string HyperlinkCK_A1_En = "https://youtu.be/OxQ3_WB_4ek"; 
        public const string HyperlinkCK_A2_En = "http://www.product.example/en/member/video/";
        public const string HyperlinkCK_A3_En = "";
        public const string HyperlinkCK_B1_En = "https://www.product.example/en/support.html";
        public const string HyperlinkCK_B2_En = "http://helpdesk.product.example/en";
        public const string HyperlinkCK_B3_En = "";
        public const string HyperlinkCK_B4_En = "http://www.product.example/en/member/files/";
        public const string HyperlinkCK_C1_En = "https://storage.example/CADKONplus/document/2024/News%20QUABEVAN%2B%202024.pdf"; 
        public const string HyperlinkCK_C2_En = "http://www.product.example/en/member/files/";

        /// <summary>
        /// The Pl set has the same shape as En, with A3 and B3 also empty.
        /// </summary>
        public const string HyperlinkCK_A1_Pl = "https://youtu.be/BGzOtMb_ieA"; 
        public const string HyperlinkCK_A2_Pl = "http://www.product.example/pl/member/video/";
        public const string HyperlinkCK_A3_Pl = "";
        public const string HyperlinkCK_B1_Pl = "https://www.product.example/pl/support.html";
        /// <summary>
        /// B2_Pl holds the same string as B2_En and not a Pl-specific one.
        /// </summary>
        public const string HyperlinkCK_B2_Pl = "http://helpdesk.product.example/en";
        public const string HyperlinkCK_B3_Pl = "";
        public const string HyperlinkCK_B4_Pl = "http://www.product.example/pl/member/files/";
        public const string HyperlinkCK_C1_Pl = "https://storage.example/CADKONplus/document/2024/Nowosci%20QUABEVAN%2B%202024.pdf"; 
        public const string HyperlinkCK_C2_Pl = "http://www.product.example/pl/member/files/";

    }
}
