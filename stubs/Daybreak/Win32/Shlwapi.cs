// Stand-in for the maker's shared library: its wrapper of StrFormatByteSize, written out.
using System;
using System.Globalization;

namespace Daybreak.Win32
{
    public static class Shlwapi
    {
        private static readonly string[] Units = { "KB", "MB", "GB", "TB" };

        /// <summary>
        /// "512 bytes", "10.0 KB", "1.50 GB": three significant digits (cut, not rounded),
        /// in units of 1024.
        /// </summary>
        public static string FormatByteSize(long bytes)
        {
            if (bytes < 1024)
            {
                return bytes + " bytes";
            }

            decimal value = bytes;
            var unit = -1;
            while (value >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            var decimals = value < 10 ? 2 : value < 100 ? 1 : 0;
            var scale = (decimal)Math.Pow(10, decimals);
            var cut = Math.Floor(value * scale) / scale;
            return cut.ToString("F" + decimals, CultureInfo.InvariantCulture) + " " + Units[unit];
        }
    }
}
