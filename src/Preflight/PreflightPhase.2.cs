using System.Threading;
using Daybreak.Core;
using Dawn.Gooey;

namespace Dawn.Preflight {
    public class PreflightPhase {
        /// <summary>
        /// Runs the checks in a fixed order and returns the first one that fails, or null when all
        /// pass. The caller can then show the ErrorPanel of the returned check.
        /// </summary>
        public static PreflightCheck RunChecks(DawnSession session, CancellationToken token, bool knownLocation = false) {
            // The order matters. ConfigInitialisedCheck runs first, so a null Config stops the
            // loop before ConfigGestaltCheck and InstallLocationCheck's panel read from it.
            PreflightCheck[] checks = {
                new ConfigInitialisedCheck(session),
                new ConfigGestaltCheck(session),
                new CpuArchitectureCheck(),
                new OsVersionCheck(),
                new HotfixCheck(session),
                new InstallLocationCheck(session),
                new RuntimeInstalledCheck(),
                new RebootScheduledCheck()
            };

            Lumberjack.Log(Lumberjack.Severity.Debug, "Starting preflight checks.");
            foreach (PreflightCheck check in checks) {
                // The token is tested before each check, so cancelling throws
                // OperationCanceledException between checks, not in the middle of one.
                token.ThrowIfCancellationRequested();

                if (!check.RunCheck()) {
                    Lumberjack.Log(Lumberjack.Severity.Error, "Aborting installation due to failed preflight check.");
                    // Stops at the first failure; later checks are not run.
                    return check;
                }
            }
            Lumberjack.Log(Lumberjack.Severity.Debug, "All preflight checks passed.");
            return null;
        }
    }
}
