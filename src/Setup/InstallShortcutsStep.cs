/*
 * Creates an all-users Start menu shortcut to the client executable and deletes it on uninstall.
 * Install goes through the WScript.Shell COM object by late binding and saves the shortcut after
 * making its folder; uninstall deletes the .lnk and then its Oculus folder, but only when nothing
 * else is left in it.
 */
using Daybreak.Core;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Dawn.Setup
{
    public class InstallShortcutsStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 1; } }

        private static string ShortcutPath
        {
            // CommonStartMenu is the Start menu shared by all users, not the current user's.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "Programs", "Oculus", "Oculus.lnk"); }
        }

        public InstallShortcutsStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            var shortcutPath = ShortcutPath;
            var target = _session.GetSupportPath("oculus-client", "OculusClient.exe");
            Lumberjack.Log(Lumberjack.Severity.Debug, $"Creating shortcut {shortcutPath} to {target}.");
            var shellType = Type.GetTypeFromProgID("WScript.Shell");
            var shell = Activator.CreateInstance(shellType);
            // CreateShortcut only builds the shortcut object in memory; nothing is on disk until
            // Save.
            var shortcut = (IWshRuntimeLibrary.IWshShortcut)shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { shortcutPath });
            shortcut.TargetPath = target;
            shortcut.WorkingDirectory = Path.GetDirectoryName(target);
            // The ",0" suffix picks the first icon inside the executable.
            shortcut.IconLocation = target + ",0";
            // Save fails when the folder is missing; CreateDirectory does nothing if it already
            // exists.
            Directory.CreateDirectory(Path.GetDirectoryName(shortcutPath));
            shortcut.Save();
            return true;
        }

        protected override bool UninstallImpl()
        {
            var shortcutPath = ShortcutPath;
            // A missing shortcut counts as success, so uninstall can run twice or before install.
            if (!File.Exists(shortcutPath))
            {
                return true;
            }

            File.Delete(shortcutPath);
            var folder = Path.GetDirectoryName(shortcutPath);
            // Directory.Delete throws on a folder that is not empty, so other entries keep the
            // folder.
            if (!Directory.EnumerateFileSystemEntries(folder).Any())
            {
                Directory.Delete(folder);
            }

            return true;
        }
    }
}
