/*
 * Setup step that installs each redistributable listed in the session config, in order, and
 * reports progress per item. Files come from the download cache, or from the source folder when
 * one is given. The first installer failure stops the step, and an antivirus-related failure is
 * recorded on the session. Uninstall leaves the redistributables in place.
 */
using Daybreak.Core;
using Daybreak.Redists;
using System.IO;
using System.Threading;

namespace Dawn.Setup
{
    public class InstallRedistributablesStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 10; } }

        public InstallRedistributablesStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            // A runtime-only repair skips this step, unless it is a clean install.
            if (!_session.CleanInstall && _session.Flags.RepairRuntimeOnly)
            {
                Lumberjack.Log(Lumberjack.Severity.Info, "Skipping redistributables install!");
                return true;
            }

            var i = 0;
            foreach (var redist in _session.Config.Redistributables)
            {
                Lumberjack.Log(Lumberjack.Severity.Debug, "Installing '" + redist.DisplayName + "' redistributable.");

                try
                {
                    var path = _session.GetDownloadCachePath(redist.FileName);
                    if (_session.Flags.SourceFolder != null)
                    {
                        path = Path.Combine(_session.Flags.SourceFolder, redist.FileName);
                    }
                    RedistInstaller.InstallRedist(redist.DisplayName, path, redist.Arguments, redist.Id);
                    i++;
                    // Reports how many items are done out of the total; with three
                    // redistributables, finishing the second reports 2 of 3.
                    _tracker.UpdateStepComplete((ulong)i, (ulong)_session.Config.Redistributables.Count);
                }
                catch (RedistInstaller.RedistInstallerException e)
                {
                    Lumberjack.Log(Lumberjack.Severity.Error, $"Error installing redistributable {redist.DisplayName}: {e}");
                    if (e.AntiVirusFailure)
                    {
                        // Recorded on the session so code outside this step can react to it.
                        _session.AntiVirusFailureDetected = true;
                    }

                    // Remaining redistributables are not attempted. Exceptions of other types are
                    // not caught here and leave through the Install wrapper in SetupStep.
                    return false;
                }
            }

            return true;
        }

        protected override bool UninstallImpl()
        {
            return true;
        }
    }
}
