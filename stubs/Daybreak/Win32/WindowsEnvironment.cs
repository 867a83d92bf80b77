// Stand-in for the maker's shared library, and for Windows's version probe: reads the version
// from the registry key where Windows records it (absent elsewhere, so the version is null).
using Microsoft.Win32;
using System;

namespace Daybreak.Win32
{
    public static class WindowsEnvironment
    {
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>
        /// Major.minor.build of Windows, or null when the registry does not say.
        /// </summary>
        public static Version OSVersion
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(CurrentVersionKey))
                {
                    var major = key?.GetValue("CurrentMajorVersionNumber") as int?;
                    var minor = key?.GetValue("CurrentMinorVersionNumber") as int?;
                    var build = key?.GetValue("CurrentBuildNumber") as string;
                    var version = major != null && minor != null ? $"{major}.{minor}" : key?.GetValue("CurrentVersion") as string;
                    Version result;
                    return Version.TryParse(build == null ? version : $"{version}.{build}", out result) ? result : null;
                }
            }
        }

        public static bool Is64Bit
        {
            get { return Environment.Is64BitOperatingSystem; }
        }
    }
}
