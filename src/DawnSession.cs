using Daybreak.Bootstrap.Models;
using Daybreak.Core;
using Daybreak.Net;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Dawn
{
    /// <summary>
    /// What one run of setup works on: the action, the flags, the config and the folders.
    /// </summary>
    public class DawnSession
    {
        private const string ConfigFileName = "config.json";

        private readonly Task _configFetch;
        private readonly string _downloadCachePath = Path.Combine(Path.GetTempPath(), "DawnDownloadCache");
        private string _installPath;

        public DawnController.Action Action { get; set; }
        public Flags Flags { get; }
        public Networker Networker { get; }

        /// <summary>
        /// Null until the fetch has ended, and after a failed one.
        /// </summary>
        public Config Config { get; private set; }

        /// <summary>
        /// True when the config cab lies beside the exe: config and files then come from cabs.
        /// </summary>
        public bool OfflineMode { get; }

        public bool InstallFailed { get; set; }
        public bool AntiVirusFailureDetected { get; set; }

        /// <summary>
        /// True when no installed copy is being replaced.
        /// </summary>
        public bool CleanInstall => Action == DawnController.Action.Install || Action == DawnController.Action.Uninstall;

        /// <summary>
        /// The installed copy's folder; for a fresh install, the default folder on the system drive
        /// (or on the drive of DriveLetterOverride), or null when that drive is not eligible.
        /// </summary>
        public string InstallPath
        {
            get { return _installPath ?? DefaultInstallPath(); }
            set { _installPath = value; }
        }

        public DawnSession(Flags flags, DawnController.Action action)
        {
            Flags = flags;
            Action = action;
            Networker = new Networker(new Uri(Settings.ServerAddress));
            OfflineMode = File.Exists(BesideSetup(Constants.OfflineInstall.ConfigCab));
            _installPath = ReadInstalledPath(RegistryView.Registry64) ?? ReadInstalledPath(RegistryView.Registry32);
            _configFetch = Task.Run(() => FetchConfig());
        }

        public void AwaitConfig()
        {
            _configFetch.Wait();
        }

        public string GetSupportPath(string package, string file)
        {
            return Path.Combine(InstallPath, "Support", package, file);
        }

        public void InitialiseDownloadCache(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            Directory.CreateDirectory(_downloadCachePath);
        }

        public string GetDownloadCachePath(string file)
        {
            return Path.Combine(_downloadCachePath, file);
        }

        /// <summary>
        /// Lets the library service read and replace the downloaded files.
        /// </summary>
        public void GrantDownloadCacheAccess(SecurityIdentifier sid)
        {
            var cache = new DirectoryInfo(_downloadCachePath);
            var security = cache.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.Modify,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            cache.SetAccessControl(security);
        }

        /// <summary>
        /// Unpacks the offline data cabs into the download cache.
        /// </summary>
        public bool ExtractDataCab(EventHandler<ArchiveProgressEventArgs> progressHandler)
        {
            try
            {
                var folder = Path.GetDirectoryName(Flags.SetupPath);
                foreach (var cab in Directory.GetFiles(folder, Constants.OfflineInstall.DataCabPrefix + "*.cab").OrderBy(name => name))
                {
                    new CabInfo(cab).Unpack(_downloadCachePath, progressHandler);
                }
                return true;
            }
            catch (Exception e)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $"Error extracting the offline install data.{Environment.NewLine}{e}");
                return false;
            }
        }

        /// <summary>
        /// A failed run keeps the download cache, so that a retry reuses the files that still
        /// validate.
        /// </summary>
        public void Teardown(bool success)
        {
            if (success && Directory.Exists(_downloadCachePath))
            {
                Directory.Delete(_downloadCachePath, true);
            }
        }

        private void FetchConfig()
        {
            try
            {
                var json = OfflineMode
                    ? new CabInfo(BesideSetup(Constants.OfflineInstall.ConfigCab)).OpenText(ConfigFileName).ReadToEnd()
                    : Networker.GetStringAsync(ConfigFileName, CancellationToken.None).Result;
                Config = Config.FromJson(json);
                InstallLocations.RequiredDiskSpace = Config.RequiredDiskSpace;
            }
            catch (Exception e)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $"Unable to get the setup config.{Environment.NewLine}{e}");
            }
        }

        private string BesideSetup(string file)
        {
            return Path.Combine(Path.GetDirectoryName(Flags.SetupPath), file);
        }

        private string DefaultInstallPath()
        {
            var drive = Flags.DriveLetterOverride == null ? InstallLocations.SystemDrive : Flags.DriveLetterOverride + @":\";
            var info = InstallLocations.listDriveInfo.FirstOrDefault(d => d.Name == drive);
            if (info == null)
            {
                return null;
            }
            return info.Name == InstallLocations.SystemDrive ? InstallLocations.ProgramFilesPath + @"\Oculus\" : info.RootDirectory + "Oculus\\";
        }

        private static string ReadInstalledPath(RegistryView view)
        {
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (var key = hk.OpenSubKey(Daybreak.Core.Constants.ProductRegistryKey))
            {
                return key?.GetValue("Base") as string;
            }
        }
    }
}
