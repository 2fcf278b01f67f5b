/*
 * Detects Windows 11 by reading CurrentBuild from the registry and comparing it with build 22000.
 * A missing key or value yields false.
 */
using Microsoft.Win32;

namespace CkHelper
{
    public static class OsInfo
    {
        public static bool IsWindows11()
        {
            using RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            if (key == null)
            {
                return false;
            }
            string name = (string)key.GetValue("CurrentBuild");
            if (name == null)
            {
                return false; // Windows 11 is >= 10.0.22000
            }
            int number = int.Parse(name);
            // For example, a build of "22631" gives true and "19045" gives false.
            return number >= 22000;
        }
    }
}
