/*
 * Reports whether the host CPU is ARM64 or 32-bit ARM by asking IsWow64Process2 for the native
 * machine type of the current process. Each check returns false when the call reports failure or
 * throws. A false result can therefore mean either another architecture or that the query could
 * not be made.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CkHelper
{
    public static class ArchitectureInfo
    {
        public const ushort IMAGE_FILE_MACHINE_UNKNOWN = 0;
        public const ushort IMAGE_FILE_MACHINE_ARM = 0x01c0;
        public const ushort IMAGE_FILE_MACHINE_ARM64 = 0xAA64;


        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool IsWow64Process2(
            IntPtr process,
            out ushort processMachine,
            out ushort nativeMachine);

        public static bool IsArm64()
        {
            try
            {
                IntPtr processHandle = Process.GetCurrentProcess().Handle;
                // The process machine value is discarded and only the native machine is compared,
                // so the answer describes the host rather than how this process was built. The
                // catch also covers systems whose kernel32 has no IsWow64Process2 entry point.
                if (IsWow64Process2(processHandle, out _, out ushort nativeMachine))
                {
                    return nativeMachine == IMAGE_FILE_MACHINE_ARM64;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static bool IsArm()
        {
            try
            {
                IntPtr processHandle = Process.GetCurrentProcess().Handle;
                if (IsWow64Process2(processHandle, out _, out ushort nativeMachine))
                {
                    return nativeMachine == IMAGE_FILE_MACHINE_ARM;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
