// Stand-in for the maker's shared library: the product's registry key and the installed
// gestalt read from it, and the library service's name and service SID.
using Microsoft.Win32;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace Daybreak.Core
{
    public static class Constants
    {
        /// <summary>
        /// HKLM key of the installed product, holding "Base" (install folder) and "Gestalt".
        /// </summary>
        public const string ProductRegistryKey = @"SOFTWARE\Oculus VR, LLC\Oculus";

        /// <summary>
        /// The installed copy's gestalt, or null when nothing is installed.
        /// </summary>
        public static int? InstalledGestalt
        {
            get { return ReadGestalt(RegistryView.Registry64); }
        }

        /// <summary>
        /// The gestalt that the older 32-bit installer recorded, or null.
        /// </summary>
        public static int? InstalledLegacyGestalt
        {
            get { return ReadGestalt(RegistryView.Registry32); }
        }

        private static int? ReadGestalt(RegistryView view)
        {
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (var key = hk.OpenSubKey(ProductRegistryKey))
            {
                return key?.GetValue("Gestalt") as int?;
            }
        }

        public static class Services
        {
            public static class Librarian
            {
                public const string ServiceName = "OVRLibraryService";

                /// <summary>
                /// The service SID that Windows gives the library service (S-1-5-80- and the
                /// SHA-1 of its upper-case name as five numbers), or null when it is not installed.
                /// </summary>
                public static SecurityIdentifier GetServiceSid()
                {
                    using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + ServiceName))
                    {
                        if (key == null)
                        {
                            return null;
                        }
                    }
                    using (var sha1 = SHA1.Create())
                    {
                        var hash = sha1.ComputeHash(Encoding.Unicode.GetBytes(ServiceName.ToUpperInvariant()));
                        var parts = Enumerable.Range(0, 5).Select(i => BitConverter.ToUInt32(hash, i * 4));
                        return new SecurityIdentifier("S-1-5-80-" + string.Join("-", parts));
                    }
                }
            }
        }
    }
}
