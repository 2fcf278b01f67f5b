/*
 * Enumerations for the setup bootstrapper: an error code, whether a run installs or updates, and
 * which of two layouts to build.
 */
namespace Setup.Bootstrapper
{
    using Setup.Bootstrapper.InstallData;
    using System.Windows;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Microsoft.Win32;
    using Forms = System.Windows.Forms;

    public enum Error
    {
        /// <summary>
        /// The value is set explicitly, so it converts to and from 1223 rather than an ordinal.
        /// </summary>
        UserCancelled = 1223
    }

    public enum InstallType
    {
        Install,
        Update
    }

    public enum LayoutType
    {
        LayoutFull,
        LayoutLicenseServer
    }
}
