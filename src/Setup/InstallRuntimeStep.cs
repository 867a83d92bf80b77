/*
 * Setup step that registers the runtime Windows service, starts it, and grants the library
 * service's SID limited rights over it. After start it waits, with a time limit, for the runtime
 * to answer over IPC, but a missing answer is only logged and does not fail the step. Uninstall
 * stops and deletes the service and runs the display configuration tool with "off".
 */
using System.Threading;
using Daybreak.Core;
using System.ServiceProcess;
using Daybreak.IPC;
using System;
using Daybreak.Win32;
using System.Security.Principal;
using System.Security.AccessControl;
using static Daybreak.Core.Constants;
using System.Threading.Tasks;

namespace Dawn.Setup
{
    public class InstallRuntimeStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 1; } }

        public InstallRuntimeStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            // && stops at the first failure, so a service that fails to start never gets its ACL
            // grant.
            return CreateService(_session) && StartService() && GrantAcls();
        }

        protected override bool UninstallImpl()
        {
            var result = true;
            // &= runs all three actions even when one fails, and the result is true only if all
            // succeed.
            result &= StopService();
            result &= DeleteService();
            result &= Mixins.ExecuteProcessBool(_session.GetSupportPath("oculus-runtime", "DirectDisplayConfig.exe"), "off");
            return result;
        }

        private static bool StartService()
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, "Attempting to start the Runtime service.");
            try
            {
                using var controller = new ServiceController
                {
                    ServiceName = "SELDEREXService",
                };

                // With a timeout, WaitForStatus throws TimeoutException, which the outer catch
                // turns into a false result.
                controller.Start();
                // A service that does not report Running within 30 seconds fails the step.
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));

                Lumberjack.Log(Lumberjack.Severity.Debug, "Done.  Waiting for Runtime to initialize.");

                // A separate 30-second limit for the IPC handshake. A timeout or error here lands
                // in the inner catch and is only logged, so the step still succeeds.
                var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                try
                {
                    WaitForOafInit(cancellationTokenSource.Token).Wait();
                }
                catch(Exception e)
                {
                    Lumberjack.Log(Lumberjack.Severity.Error, $"Exception wating for the Runtime service to init:\\n{e}");
                }

                Lumberjack.Log(Lumberjack.Severity.Debug, $"Done.  Runtime state: {controller.Status}.");
            }
            catch (Exception e)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $"Exception starting the Runtime service:\\n{e}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls for a connection every three seconds until connected or the token cancels. It then
        /// sends one log request and waits for its reply callback. A connection loss before the
        /// reply throws from the handler; after the reply, the waited flag silences it.
        /// </summary>
        private static async Task WaitForOafInit(CancellationToken token)
        {
            using (var ipc = new DawnOafConnector())
            {
                while (true)
                {
                    if (ipc.IsConnected())
                    {
                        break;
                    }

                    token.ThrowIfCancellationRequested();
                    Lumberjack.Log(Lumberjack.Severity.Debug, "Cannot connect to Runtime yet. Sleeping.");
                    ipc.Connect();
                    // Passing the token makes the delay end early with TaskCanceledException when
                    // the 30-second limit expires.
                    await Task.Delay(TimeSpan.FromSeconds(3), token);
                }

                bool waited = false;
                ipc.GetConnection().OnConnectionLost += () =>
                {
                    if (!waited)
                    {
                        Lumberjack.Log(Lumberjack.Severity.Warning, "Oaf IPC connection lost!");
                        throw new Exception("Oaf IPC connection lost!");
                    }
                };

                var oafResponded = new ManualResetEventSlim(false);
                ipc.RequestLogEvent(Lumberjack.Severity.Debug, "oculus_installer", "Waiting for IPC", true, "", (sent, received, error) =>
                {
                    if (error == null)
                    {
                        Lumberjack.Log(Lumberjack.Severity.Debug, $"Runtime initialized.");
                    }
                    else
                    {
                        Lumberjack.Log(Lumberjack.Severity.Error, $"Runtime returned error! '{error.Description}: {error.ErrorCode}'");
                    }

                    oafResponded.Set();
                });

                // Blocks until the reply callback fires, whether it reports success or an error.
                // OperationCanceledException is thrown if the token expires first.
                oafResponded.Wait(token);
                waited = true;
            }
        }

        private static bool StopService()
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, "Attempting to stop the Runtime service.");
            try
            {
                using var controller = new ServiceController
                {
                    ServiceName = "SELDEREXService",
                };

                // An already stopped or stopping service counts as success, which keeps rollback
                // from failing when the service never started.
                if (controller.Status == ServiceControllerStatus.Stopped ||
                    controller.Status == ServiceControllerStatus.StopPending)
                {
                    Lumberjack.Log(Lumberjack.Severity.Debug, $"Runtime is already {controller.Status}.");
                    return true;
                }

                controller.Stop();
                // No timeout is given, so this waits as long as the service takes to stop.
                controller.WaitForStatus(ServiceControllerStatus.Stopped);
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Done.  Runtime state: {controller.Status}.");
            }
            catch (Exception e)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $"Exception stopping the Runtime service:{System.Environment.NewLine}{e}");
                return false;
            }

            return true;
        }

        private static bool CreateService(DawnSession session)
        {
            var servicepath = session.GetSupportPath("oculus-runtime", "SELDEREXServiceLauncher.exe");
            return ServiceControlManager.CreateService(
                "SELDEREXService",
                servicepath,
                true,
                false,
                false,
                true,
                "Oculus VR Runtime Service",
                "The Oculus Runtime Service powers your headset. Disabling this service will prevent Oculus from running on your computer."
            );
        }

        private static bool DeleteService()
        {
            return ServiceControlManager.DeleteService("SELDEREXService");
        }

        private static bool GrantAcls()
        {
            // The SID belongs to the service created earlier by the library service step. Without
            // it no rule can be built, so the step fails.
            var libraryServiceSid = Services.Librarian.GetServiceSid();
            if (libraryServiceSid == null)
            {
                return false;
            }

            try
            {
                // Allows querying, enumerating dependents, starting, stopping and interrogating.
                // No right to change the configuration or delete the service is granted.
                var rights = WindowsServiceSecurity.ServiceAccessRights.SERVICE_QUERY_CONFIG |
                             WindowsServiceSecurity.ServiceAccessRights.SERVICE_QUERY_STATUS |
                             WindowsServiceSecurity.ServiceAccessRights.SERVICE_ENUMERATE_DEPENDENTS |
                             WindowsServiceSecurity.ServiceAccessRights.SERVICE_START |
                             WindowsServiceSecurity.ServiceAccessRights.SERVICE_STOP |
                             WindowsServiceSecurity.ServiceAccessRights.SERVICE_INTERROGATE;

                var rule = new WindowsServiceSecurity.ServiceAccessRule(libraryServiceSid, rights, AccessControlType.Allow);
                var security = new WindowsServiceSecurity("SELDEREXService");
                security.AddAccessRule(rule);
                // Writes the new access rule to the service. Any exception from building or saving
                // it becomes false without being logged.
                security.Persist();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
