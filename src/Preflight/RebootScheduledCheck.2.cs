/*
 * Fails when the 64-bit HKLM RunOnce key holds either OVRDisplayReboot value, and supplies the
 * reboot-needed panel in that case.
 */
using Microsoft.Win32;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    public class RebootScheduledCheck : PreflightCheck
    {
        protected override bool RunCheckImpl()
        {
            // Uses the 64-bit registry view explicitly, so the same RunOnce key is read whether
            // the process is 32-bit or 64-bit.
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                RegistryView.Registry64))
            using (RegistryKey runOnceKey = key.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce"))
            {
                bool foundReboot = false;
                // A missing RunOnce key counts as no pending reboot, so the check passes.
                if (runOnceKey != null)
                {
                    // Both spellings of the value name are tested, with and without the leading
                    // asterisk; either one fails the check.
                    foundReboot = runOnceKey.GetValue("*OVRDisplayReboot") != null || runOnceKey.GetValue("OVRDisplayReboot") != null;
                }
                return !foundReboot;
            }
        }

        public override ErrorPanel ErrorPanel =>
        (new RebootNeededErrorContent()).GetPanel();
    }
}
