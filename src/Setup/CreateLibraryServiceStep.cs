/*
 * Setup step that registers a library service and removes it again by the same name on uninstall.
 * After a successful creation, it grants authenticated users a limited set of service rights and
 * gives the service's SID access to the session's download cache. The step counts as 1 percent of
 * overall setup progress.
 */
using Daybreak.Core;
using Daybreak.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Dawn.Setup
{
    public class CreateLibraryServiceStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 1; } }

        public CreateLibraryServiceStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker) { }
        /// <summary>
        /// When service creation fails, it returns false and skips both the ACL change and the
        /// cache grant. The service is registered without auto-start but is started immediately.
        /// </summary>
        protected override bool InstallImpl()
        {
            var servicePath = _session.GetSupportPath("oculus-librarian", "OVRLibraryService.exe");
            if (ServiceControlManager.CreateService("OVRLibraryService", servicePath,
                    autoStart:false, startImmediately:true, reinstallOnError:true, inDesktop:false,
                    displayName: "Oculus VR Library Service",
                    description: "The Oculus Library Service keeps your library up to date and secure. Disabling this service will prevent Oculus from running on your computer."))
            {
                SetServiceAcl("OVRLibraryService");
                _session.GrantDownloadCacheAccess(Daybreak.Core.Constants.Services.Librarian.GetServiceSid());
                return true;
            }
            return false;
        }

        protected override bool UninstallImpl()
        {
            return ServiceControlManager.DeleteService("OVRLibraryService");
        }

        /// <summary>
        /// Adds an allow rule for authenticated users covering query config, query status,
        /// enumerate dependents, start and interrogate, and persists it to the named service. Stop
        /// and configuration changes are not included in these rights.
        /// </summary>
        private static void SetServiceAcl(string service)
        {
            var rights = WindowsServiceSecurity.ServiceAccessRights.SERVICE_QUERY_CONFIG | WindowsServiceSecurity.ServiceAccessRights.SERVICE_QUERY_STATUS | WindowsServiceSecurity.ServiceAccessRights.SERVICE_ENUMERATE_DEPENDENTS | WindowsServiceSecurity.ServiceAccessRights.SERVICE_START | WindowsServiceSecurity.ServiceAccessRights.SERVICE_INTERROGATE;
            var rule = new WindowsServiceSecurity.ServiceAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), rights, AccessControlType.Allow);
            var security = new WindowsServiceSecurity(service);
            security.AddAccessRule(rule);
            security.Persist();
        }
    }
}
