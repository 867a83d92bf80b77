/*
 * Requires 64-bit Windows of at least version 6.1 build 7601 and rejects every 6.2 version; an
 * unknown version also fails.
 */
using System;
using Daybreak.Win32;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    public class OsVersionCheck : PreflightCheck
    {
        protected override bool RunCheckImpl()
        {
            var version = WindowsEnvironment.OSVersion;
            if (version == null)
                return false;

            if (!WindowsEnvironment.Is64Bit)
                return false;

            // Windows 7 SP1 is the earliest supported OS.
            if (version < new Version(6, 1, 7601))
                return false;

            // Windows 8 is completely unsupported.
            if (version.Major == 6 && version.Minor == 2)
                return false;

            // Everything is tickety-boo!
            return true;
        }

        public override ErrorPanel ErrorPanel => new BadOsVersionErrorContent().GetPanel();
    }
}
