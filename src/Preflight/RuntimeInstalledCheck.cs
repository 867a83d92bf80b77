/*
 * Fails when the old runtime's key exists under HKLM in the 32-bit registry view, and the
 * old-runtime error screen is then shown; a machine without that key passes.
 */
using System.Management;
using Daybreak.Core;
using Dawn;
using Dawn.Gooey;
using Daybreak.Win32;
using Microsoft.Win32;

namespace Dawn.Preflight
{
    public class RuntimeInstalledCheck : PreflightCheck
    {
        protected override bool RunCheckImpl()
        {
            // The 32-bit view is forced so a 64-bit process reads the same branch a 32-bit process
            // would.
            using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (var oculusRuntimeKey =
                    localMachine.OpenSubKey("SOFTWARE\\Oculus VR, LLC\\Oculus Runtime"))
                {
                    return oculusRuntimeKey == null;
                }
            }
        }

        public override ErrorPanel ErrorPanel => new OldRuntimeInstalledErrorContent().GetPanel();
    }
}
