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

        /// <summary>
        /// Null where the system has no common Start menu, so that nothing is written relative to
        /// the working folder.
        /// </summary>
        private static string ShortcutPath
        {
            get
            {
                var startMenu = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
                return string.IsNullOrEmpty(startMenu) ? null : Path.Combine(startMenu, "Programs", "Oculus", "Oculus.lnk");
            }
        }

        public InstallShortcutsStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            var shortcutPath = ShortcutPath;
            if (shortcutPath == null)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, "No common Start menu folder for the shortcut.");
                return false;
            }

            var target = _session.GetSupportPath("oculus-client", "OculusClient.exe");
            Lumberjack.Log(Lumberjack.Severity.Debug, $"Creating shortcut {shortcutPath} to {target}.");
            Directory.CreateDirectory(Path.GetDirectoryName(shortcutPath));

            var shellType = Type.GetTypeFromProgID("WScript.Shell");
            var shell = Activator.CreateInstance(shellType);
            var shortcut = (IWshRuntimeLibrary.IWshShortcut)shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { shortcutPath });
            shortcut.TargetPath = target;
            shortcut.WorkingDirectory = Path.GetDirectoryName(target);
            shortcut.IconLocation = target + ",0";
            shortcut.Save();
            return true;
        }

        protected override bool UninstallImpl()
        {
            var shortcutPath = ShortcutPath;
            if (shortcutPath == null || !File.Exists(shortcutPath))
            {
                return true;
            }

            File.Delete(shortcutPath);
            var folder = Path.GetDirectoryName(shortcutPath);
            if (!Directory.EnumerateFileSystemEntries(folder).Any())
            {
                Directory.Delete(folder);
            }

            return true;
        }
    }
}
