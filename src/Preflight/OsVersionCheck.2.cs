/*
 * Passes only on a known, 64-bit OS whose version is at least 6.1.7601 and is not 6.2.x; otherwise
 * it shows the bad-OS panel.
 */
using Daybreak.Win32;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    public class OsVersionCheck : PreflightCheck
    {
        protected override bool RunCheckImpl()
        {
            System.Version oSVersion = WindowsEnvironment.OSVersion;
            if (oSVersion == null)
            {
                return false;
            }
            if (!WindowsEnvironment.Is64Bit)
            {
                return false;
            }
            // Version compares component by component: 6.1.7600 fails here, while 6.1.7601 and
            // 6.3.9600 pass.
            if (oSVersion < new System.Version(6, 1, 7601))
            {
                return false;
            }
            // Rejects any 6.2 version such as 6.2.9200, although it clears the minimum above; 6.3
            // and 10.0 still pass.
            if (oSVersion.Major == 6 && oSVersion.Minor == 2)
            {
                return false;
            }
            return true;
        }

        public override ErrorPanel ErrorPanel =>
            (new BadOsVersionErrorContent()).GetPanel();
    }
}
