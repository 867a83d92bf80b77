using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dawn
{
    /// <summary>
    /// The drives that can take an install, as the install confirmation screen lists them.
    /// </summary>
    public static class InstallLocations
    {
        /// <summary>
        /// The config's RequiredDiskSpace, set by the session once the config has arrived.
        /// </summary>
        public static long RequiredDiskSpace;

        /// <summary>
        /// Ready, fixed NTFS drives with the required space free.
        /// </summary>
        public static List<DriveInfo> listDriveInfo => DriveInfo.GetDrives()
            .Where(d => d.IsReady && d.DriveType == DriveType.Fixed && d.DriveFormat == "NTFS" && d.AvailableFreeSpace >= RequiredDiskSpace)
            .ToList();

        public static string SystemDrive => Path.GetPathRoot(Environment.SystemDirectory);

        public static string ProgramFilesPath => Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
    }
}
