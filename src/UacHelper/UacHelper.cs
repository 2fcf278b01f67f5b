/*
 * Supplies the UAC shield icon as a WPF BitmapSource and tells whether UAC is enabled.
 * ShieldBitmapSource builds the bitmap on first use and keeps it in a static field. On version 6
 * and later the bitmap comes from the shell's small stock shield icon; earlier systems use the
 * System.Drawing shield. IsUacEnabled reads the EnableLUA policy value. Both show a message box
 * with the exception text on failure.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using System.Drawing;

namespace UacHelper
{
    class UacHelper
    {
        // See: http://msdn.microsoft.com/en-us/library/windows/desktop/bb762179

        static BitmapSource shieldSource;

        [DllImport("Shell32.dll")]
        public static extern int SHGetStockIconInfo(SHSTOCKICONID siid, SHGSI uFlags,
              ref SHSTOCKICONINFO psii);

        [DllImport("user32.dll")]
        public static extern IntPtr DestroyIcon(IntPtr hWnd);

        private static BitmapSource GetUacShieldBitmap()
        {
            try
            {
                // Major version 6 is the first with SHGetStockIconInfo, so older systems take the
                // branch below.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    SHSTOCKICONINFO sysIcon = new SHSTOCKICONINFO();
                    // cbSize must hold the struct size before the call, because the shell checks
                    // it.
                    sysIcon.cbSize = (uint)Marshal.SizeOf(typeof(SHSTOCKICONINFO));
                    // A negative HRESULT becomes an exception, which lands in the catch below and
                    // leaves shieldSource unchanged.
                    Marshal.ThrowExceptionForHR(SHGetStockIconInfo(SHSTOCKICONID.SIID_SHIELD, SHGSI.SHGSI_ICON | SHGSI.SHGSI_SMALLICON, ref sysIcon));
                    shieldSource = Imaging.CreateBitmapSourceFromHIcon(
                        sysIcon.hIcon,
                        System.Windows.Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                    // With SHGSI_ICON the caller owns the returned icon handle, so it is released
                    // once the bitmap has been made.
                    DestroyIcon(sysIcon.hIcon);
                }
                else
                {
                    // Operating systems older than Vista.
                    shieldSource = Imaging.CreateBitmapSourceFromHIcon(
                    SystemIcons.Shield.Handle,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("GetUacShieldBitmap - Exception >> " + ex.ToString());
            }
            // After a failure this returns whatever shieldSource already held, which is null on a
            // first call.
            return shieldSource;
        }

        public static bool IsUacEnabled()
        {
            try
            {
                // GetValue returns the default 0 when the value is missing and null when the key
                // is missing. Either case gives false.
                object enableLua = Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA", 0);
                return enableLua != null && (int)enableLua != 0;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("IsUacEnabled - Exception >> " + ex.ToString());
            }
            return false;
        }

        public static BitmapSource ShieldBitmapSource
        {
            get
            {
                // The cache stays null until a load succeeds, so every access after a failure
                // tries again and can show another message box.
                if (shieldSource == null)
                {
                    shieldSource = GetUacShieldBitmap();
                }
                return shieldSource;
            }
        }

        /// <summary>
        /// The values combine as flags. SHGSI_LARGEICON is zero, so a large icon is returned unless
        /// SHGSI_SMALLICON is set, as it is in the call above.
        /// </summary>
        [Flags]
        public enum SHGSI : uint
        {
            SHGSI_ICONLOCATION = 0,
            SHGSI_ICON = 0x000000100,
            SHGSI_SYSICONINDEX = 0x000004000,
            SHGSI_LINKOVERLAY = 0x000008000,
            SHGSI_SELECTED = 0x000010000,
            SHGSI_LARGEICON = 0x000000000,
            SHGSI_SMALLICON = 0x000000001,
            SHGSI_SHELLICONSIZE = 0x000000004
        }

        public enum SHSTOCKICONID : uint
        {
            SIID_SHIELD = 77
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHSTOCKICONINFO
        {
            public UInt32 cbSize;
            public IntPtr hIcon;
            public Int32 iSysIconIndex;
            public Int32 iIcon;
            /// <summary>
            /// This is a fixed 260-character inline buffer, matching MAX_PATH, so the marshalled
            /// size reported in cbSize equals the native struct size.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szPath;
        }
    }
}
