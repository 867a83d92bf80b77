/*
 * Runs the fixed, ordered list of setup steps and, on failure or cancellation, rolls back in
 * reverse order. Rollback includes the step that failed. A fresh set of step objects is built for
 * each run. RunInstall returns the step that failed, or null on success. RunUninstall undoes every
 * step, from the last to the first.
 */
using Daybreak.Core;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace Dawn.Setup
{
    public class InstallPhase
    {
        static private LinkedList<SetupStep> SetupSteps(DawnSession session, CancellationToken token, InstallProgressTracker tracker)
        {
            // Order matters: install runs these top to bottom and uninstall runs them bottom to
            // top. For example, the library service step comes before the runtime step, whose ACL
            // grant needs that service's SID.
            SetupStep[] steps =
            {
                new InstallRedistributablesStep(session, token, tracker),
                new CreateLibraryServiceStep(session, token, tracker),
                new CreateOculusDirectoriesStep(session, token, tracker),
                new SetEnvironmentVariablesStep(session, token, tracker),
                new InstallChunkedPackagesStep(session, token, tracker),
                new InstallFirewallRulesStep(session, token, tracker),
                new InstallUninstallerStep(session, token, tracker),
                new InstallShortcutsStep(session, token, tracker),
                new CreateRegistryKeysStep(session, token, tracker),
                new InstallDriversStep(session, token, tracker),
                new InstallRuntimeStep(session, token, tracker),
            };

            return new LinkedList<SetupStep>(steps);
        }

        /// <summary>
        /// Returns null when all steps succeed, and otherwise the step where installation stopped,
        /// after rollback. If cancellation caused the stop, it throws OperationCanceledException
        /// after rollback instead of returning.
        /// </summary>
        static public SetupStep RunInstall(DawnSession session, CancellationToken token, InstallProgressTracker tracker)
        {
            var steps = SetupSteps(session, token, tracker);
            var iterator = steps.First;
            while (iterator != null)
            {
                var step = iterator.Value;
                step.OnStart();
                var success = step.Install();

                // Cancellation is checked after each step, so a step that has just succeeded is
                // still rolled back if cancellation arrived while it ran.
                if (!success || token.IsCancellationRequested)
                {
                    if (session.Flags.DiagnosticMode)
                    {
                        MessageBox.Show("Diagnostic mode specified.  Click OK to roll back installation.");
                    }

                    Lumberjack.Log(Lumberjack.Severity.Warning, "Rolling back installation.");
                    session.InstallFailed = true;
                    // Starts at the current node, so the failed step's own Uninstall runs before
                    // those of the steps before it.
                    UninstallFromPoint(iterator);
                    token.ThrowIfCancellationRequested();
                    return iterator.Value;
                }

                iterator = iterator.Next;
            }

            Lumberjack.Log(Lumberjack.Severity.Debug, "Installation succeeded.");
            return null;
        }

        static public bool RunUninstall(DawnSession session, CancellationToken token)
        {
            // The tracker is null here. SetupStep.OnStart tolerates that, but OnStart is never
            // called on this path anyway.
            var steps = SetupSteps(session, token, null);
            var success = UninstallFromPoint(steps.Last);
            // Cancellation is only checked once every step's Uninstall has been attempted.
            token.ThrowIfCancellationRequested();
            return success;
        }

        /// <summary>
        /// Walks backward from the given node to the first one. &amp;= does not short-circuit, so
        /// every step is uninstalled even after an earlier one reports failure, and the result is
        /// false if any step failed.
        /// </summary>
        static private bool UninstallFromPoint(LinkedListNode<SetupStep> node)
        {
            var result = true;

            while (node != null)
            {
                var step = node.Value;
                var success = step.Uninstall();
                result &= success;

                node = node.Previous;
            }

            return result;
        }
    }
}
