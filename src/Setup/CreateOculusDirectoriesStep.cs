/*
 * A setup step worth 1 percent of overall progress. On install it creates the install folder with
 * its Support and Manifests subfolders. On uninstall it deletes the whole folder, but only when
 * the session's action is Install or Uninstall; repair and upgrade leave the folder in place.
 */
using Daybreak.Core;
using System.IO;
using System.Threading;

namespace Dawn.Setup
{
    public class CreateOculusDirectoriesStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 1; } }

        public CreateOculusDirectoriesStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, "Creating install folders under " + _session.InstallPath);
            // CreateDirectory succeeds on folders that already exist, so running this again over
            // an existing install changes nothing. InstallPath may come from the registry or from
            // the default.
            Directory.CreateDirectory(_session.InstallPath);
            Directory.CreateDirectory(Path.Combine(_session.InstallPath, "Support"));
            Directory.CreateDirectory(Path.Combine(_session.InstallPath, "Manifests"));
            return true;
        }

        protected override bool UninstallImpl()
        {
            // Repair and upgrade keep the folder, since the user's library lives in it.
            if (!_session.CleanInstall)
            {
                Lumberjack.Log(Lumberjack.Severity.Info, "Keeping install folder " + _session.InstallPath);
                return true;
            }

            // A folder that is already missing counts as success.
            if (Directory.Exists(_session.InstallPath))
            {
                Lumberjack.Log(Lumberjack.Severity.Debug, "Removing install folder " + _session.InstallPath);
                // The recursive delete also removes Support and Manifests, and with them every
                // package folder and manifest.
                Directory.Delete(_session.InstallPath, recursive: true);
            }

            return true;
        }
    }
}
