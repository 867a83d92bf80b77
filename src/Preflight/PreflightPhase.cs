/*
 * Runs the preflight checks in a fixed order and stops at the first failure, returning that check
 * so the caller can use its ErrorPanel; null means every check passed.
 */
using Daybreak.Core;
using Dawn;
using System.Threading;

namespace Dawn.Preflight
{
    public class PreflightPhase
    {
        public static PreflightCheck RunChecks(DawnSession session, CancellationToken token, bool knownLocation = false)
        {
            // Order matters: ConfigInitialisedCheck waits for and verifies the configuration that
            // ConfigGestaltCheck and InstallLocationCheck's error panel read later.
            PreflightCheck[] checks =
            {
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
            foreach (var check in checks)
            {
                // Cancellation is tested only between checks and throws
                // OperationCanceledException; a check that is already running is not interrupted
                // here.
                token.ThrowIfCancellationRequested();
                if (!check.RunCheck())
                {
                    Lumberjack.Log(Lumberjack.Severity.Error, "Aborting installation due to failed preflight check.");
                    return check;
                }
            }

            Lumberjack.Log(Lumberjack.Severity.Debug, "All preflight checks passed.");
            return null;
        }
    }
}
