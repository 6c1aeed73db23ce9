/*
 * Reads the OS version by calling RtlGetVersion through P/Invoke with a struct laid out like the
 * native OSVERSIONINFOEXW. It builds a Version from the major, minor and build numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonUtils.OsSystem
{
    public class OsSystem : IOsSystem
    {
        /// <summary>
        /// Sequential layout and the Unicode charset marshal the 128-character szCSDVersion as wide
        /// characters, so the fields line up with the native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("ntdll.dll", CharSet = CharSet.Unicode)]
        private static extern int RtlGetVersion(ref OSVERSIONINFOEX versionInfo);

        /// <summary>
        /// Asks ntdll's RtlGetVersion, which no compatibility shim changes (Environment.OSVersion
        /// reports 6.2 to an application without a manifest).
        /// </summary>
        public virtual Version GetOSVersion()
        {
            // The size field must hold the marshaled size of the struct, which tells the function
            // that the extended form is being passed.
            var versionInfo = new OSVERSIONINFOEX { dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX)) };
            RtlGetVersion(ref versionInfo);
            return new Version(versionInfo.dwMajorVersion, versionInfo.dwMinorVersion, versionInfo.dwBuildNumber);
        }
    }
}
