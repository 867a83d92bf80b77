/*
 * Adds inbound allow rules in Windows Firewall for two programs under the session's support paths
 * by running netsh, and removes them by name on uninstall. Install and uninstall walk the same
 * Rules list, which is rebuilt from the session on each access. Install stops at the first netsh
 * failure and returns false, leaving any rules added before it in place; uninstall tries every
 * rule and returns true.
 */
using Daybreak.Core;
using System;
using System.Threading;

namespace Dawn.Setup
{
    public class InstallFirewallRulesStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 1; } }

        public InstallFirewallRulesStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        /// <summary>
        /// Rule names paired with the programs they let through.
        /// </summary>
        private Tuple<string, string>[] Rules
        {
            get
            {
                return new[]
                {
                    Tuple.Create("Oculus VR Library Service", _session.GetSupportPath("oculus-librarian", "OVRLibraryService.exe")),
                    Tuple.Create("Oculus Client", _session.GetSupportPath("oculus-client", "OculusClient.exe")),
                };
            }
        }

        protected override bool InstallImpl()
        {
            foreach (var rule in Rules)
            {
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Adding firewall rule '{rule.Item1}' for {rule.Item2}.");
                // The name and program are quoted so paths with spaces stay one argument; dir=in
                // with action=allow lets in only inbound traffic to that exact executable.
                if (!Mixins.ExecuteProcessBool("netsh", $"advfirewall firewall add rule name=\"{rule.Item1}\" dir=in action=allow program=\"{rule.Item2}\" enable=yes"))
                {
                    Lumberjack.Log(Lumberjack.Severity.Error, $"Could not add firewall rule '{rule.Item1}'.");
                    // Later rules are not attempted after a failure.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A rule that is already gone is not an error, so a rollback before the rules were added
        /// still succeeds.
        /// </summary>
        protected override bool UninstallImpl()
        {
            foreach (var rule in Rules)
            {
                // netsh deletes every rule with this name, so duplicate rules from repeated
                // installs go together; a failed delete is only logged at Debug.
                if (!DeleteRule(rule.Item1))
                {
                    Lumberjack.Log(Lumberjack.Severity.Debug, $"No firewall rule '{rule.Item1}' to delete.");
                }
            }

            return true;
        }

        private static bool DeleteRule(string name)
        {
            return Mixins.ExecuteProcessBool("netsh", $"advfirewall firewall delete rule name=\"{name}\"");
        }
    }
}
