/*
 * Setup step that runs the bundled driver installer unattended, passing a driver version when one
 * can be found. The version comes from a version.txt file in the driver support folder if that
 * exists, and otherwise from the driver manifest under the install path. Uninstall runs the same
 * executable in uninstall mode, except during a repair.
 */
using Daybreak.Core;
using Daybreak.Library.Models;
using System;
using System.IO;
using System.Threading;

namespace Dawn.Setup
{
    public class InstallDriversStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 1; } }

        public InstallDriversStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            string versionString;
            try
            {
                var driverName = "oculus-drivers";
                var manifestPath = Path.Combine(_session.InstallPath, "Manifests", $"{driverName}.json");

                var driverVersion = "";

                // look for packaged version.txt
                var packagePath = _session.GetSupportPath("oculus-drivers", "version.txt");
                // The packaged file takes priority over the installed manifest.
                if (File.Exists(packagePath))
                {
                    // For example, a file holding "1.2.3" and a newline gives "1.2.3", which
                    // becomes the argument " --ODIVersion 1.2.3".
                    driverVersion = File.ReadAllText(packagePath).Trim();
                    Lumberjack.Log(Lumberjack.Severity.Info, $"Driver version from supplied version file: {driverVersion}");
                }
                else
                {
                    var manifest = ManifestUtil.Deserialise(null,manifestPath);
                    driverVersion = manifest.Version;
                    Lumberjack.Log(Lumberjack.Severity.Info, $"Driver version from manifest: {driverVersion}");
                }
                versionString = (!String.IsNullOrWhiteSpace(driverVersion)) ? $" --ODIVersion {driverVersion}" : "";
            }
            catch (Exception e)
            {
                Lumberjack.Log(
                    Lumberjack.Severity.Error,
                    $"Exception reading driver version from manifest.{Environment.NewLine}{e}"
                );
                // Any failure to read the version is only logged, and the installer still runs
                // without a version argument.
                versionString = "";
            }

            return Mixins.ExecuteProcessBool(_session.GetSupportPath("oculus-drivers", "oculus-driver.exe"), "--mode unattended" + versionString);
        }

        protected override bool UninstallImpl()
        {
            // During a repair, rollback and uninstall leave the drivers in place.
            if (_session.Action == DawnController.Action.Repair)
            {
                return true;
            }

            return Mixins.ExecuteProcessBool(_session.GetSupportPath("oculus-drivers", "oculus-driver.exe"), "--mode unattended --installType uninstall");
        }
    }
}
