/*
 * Setup step that copies the running setup executable into the install folder and registers it as
 * the uninstaller in the 64-bit machine registry view. On uninstall it removes that registry key.
 * When the running executable is the installed copy and the uninstall is clean, it moves the file
 * aside and schedules its deletion for the next reboot. Runtime-only repairs skip both directions.
 */
using Daybreak.Core;
using Daybreak.Win32;
using Microsoft.Win32;
using System;
using System.IO;
using System.Threading;

namespace Dawn.Setup
{
    public class InstallUninstallerStep : SetupStep
    {
        private const string UninstallKey = "SOFTWARE\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\Uninstall\\\\Oculus";

        public override int PercentOfTotalSetup { get { return 1; } }
        /// <summary>
        /// The installed copy's fixed path; UninstallImpl compares it with the running executable's
        /// path.
        /// </summary>
        private string UninstallPath { get { return Path.Combine(_session.InstallPath, "OculusSetup.exe"); } }

        public InstallUninstallerStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            if (_session.Action == DawnController.Action.Repair && _session.Flags.RepairRuntimeOnly)
            {
                Lumberjack.Log(Lumberjack.Severity.Info, "Skipping uninstaller install");
                return true;
            }

            var destination = UninstallPath;
            var source = _session.Flags.SetupPath;

            // The registry key is written only after the copy succeeds, so the key never points at
            // a missing file from this run.
            return CopyUninstaller(source, destination) && CreateUninstallRegistryKey(destination);
        }

        protected override bool UninstallImpl()
        {
            if (_session.Action == DawnController.Action.Repair && _session.Flags.RepairRuntimeOnly)
            {
                Lumberjack.Log(Lumberjack.Severity.Info, "Skipping uninstaller uninstall");
                return true;
            }

            var currentPath = _session.Flags.SetupPath;
            var uninstallPath = UninstallPath;
            Lumberjack.Log(Lumberjack.Severity.Debug, "Current exe: " + currentPath + ", uninstall path: " + uninstallPath);
            // Windows lets a running executable be renamed but not deleted. So the installed copy,
            // when it is the one running, is renamed instead of removed.
            if (currentPath.Equals(uninstallPath) && _session.CleanInstall)
            {
                var root = Path.GetPathRoot(currentPath);
                var tempFilename = "OculusSetup-" + Guid.NewGuid() + ".exe";
                // Staying on the same drive root keeps the move a rename. For example, an
                // installed copy on C: moves to "C:\" plus a name made of a fresh GUID, which
                // avoids clashing with earlier leftovers.
                var deferredDeletionPath = Path.Combine(root, tempFilename);
                Lumberjack.Log(Lumberjack.Severity.Debug, "Moving " + currentPath + " to " + deferredDeletionPath);
                File.Move(currentPath, deferredDeletionPath);
                File.SetAttributes(deferredDeletionPath, File.GetAttributes(deferredDeletionPath) | FileAttributes.Hidden);
                Kernel.DeleteOnReboot(deferredDeletionPath);
            }

            return DeleteUninstallRegistryKey();
        }

        private static bool CopyUninstaller(string source, string destination)
        {
            // Exact string comparison; running from the install location needs no copy.
            if (source == destination)
            {
                return true;
            }

            try
            {
                // overwrite replaces any copy left by a previous install.
                File.Copy(source, destination, overwrite: true);
            }
            catch (Exception)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, "Error copying " + source + " into " + destination);
                return false;
            }

            return true;
        }

        private bool CreateUninstallRegistryKey(string uninstallPath)
        {
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = hk.CreateSubKey(UninstallKey))
            {
                // A null key means it could not be created, so the step fails before any value is
                // written.
                if (key == null)
                {
                    return false;
                }

                key.SetValue("DisplayName", "Oculus", RegistryValueKind.String);
                key.SetValue("Publisher", "Facebook Technologies, LLC", RegistryValueKind.String);
                key.SetValue("URLInfoAbout", "http://www.oculus.example", RegistryValueKind.String);
                key.SetValue("DisplayVersion", "<3", RegistryValueKind.String);
                key.SetValue("InstallLocation", _session.InstallPath, RegistryValueKind.ExpandString);
                // The install and repair entries both point at the copied executable, with
                // /uninstall and /repair switches.
                key.SetValue("UninstallString", uninstallPath + " /uninstall", RegistryValueKind.ExpandString);
                key.SetValue("ModifyPath", uninstallPath + " /repair", RegistryValueKind.ExpandString);
                key.SetValue("DisplayIcon", uninstallPath, RegistryValueKind.ExpandString);
                key.SetValue("NoModify", 0, RegistryValueKind.DWord);
                key.SetValue("NoRepair", 1, RegistryValueKind.DWord);
            }

            return true;
        }

        private static bool DeleteUninstallRegistryKey()
        {
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                // A missing key is not an error, so this method returns true unless the registry
                // call throws.
                hk.DeleteSubKey(UninstallKey, throwOnMissingSubKey: false);
            }

            return true;
        }
    }
}
