/*
 * Fails when the runtime's registry key exists, and supplies the old-runtime panel in that case.
 */
using Microsoft.Win32;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    public class RuntimeInstalledCheck : PreflightCheck
    {
        protected override bool RunCheckImpl()
        {
            // Reads the 32-bit registry view, so the key is looked up under the 32-bit path even
            // in a 64-bit process.
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                RegistryView.Registry32))
            using (RegistryKey runtimeKey = key.OpenSubKey("SOFTWARE\\Oculus VR, LLC\\Oculus Runtime"))
            {
                // Passes only when the key is absent; the key's values are not inspected.
                return runtimeKey == null;
            }
        }

        public override ErrorPanel ErrorPanel =>
            (new OldRuntimeInstalledErrorContent()).GetPanel();
    }
}
