/*
 * For a clean install, requires that the session has an install path. It reports either a
 * disk-space panel or an ineligible-drive panel, chosen by whether a drive letter override was
 * given.
 */
using Dawn.Gooey;
using Daybreak.Win32;

namespace Dawn.Preflight
{
    public class InstallLocationCheck : PreflightCheck
    {
        public InstallLocationCheck(DawnSession session)
        {
            _session = session;
        }

        protected override bool RunCheckImpl()
        {
            // Installs that are not clean pass without looking at InstallPath.
            if (!_session.CleanInstall)
            {
                return true;
            }

            return _session.InstallPath != null;
        }

        public override ErrorPanel ErrorPanel
        {
            get
            {
                string str = Shlwapi.FormatByteSize(_session.Config.RequiredDiskSpace);
                // Both panels show Config.RequiredDiskSpace, formatted as a size. No override
                // means the disk-space panel; a given override means the ineligible-drive panel.
                if (_session.Flags.DriveLetterOverride == null)
                {
                    return (new InsufficientDiskSpaceErrorContent(str)).GetPanel();
                }
                return (new IneligibleDriveSelectedErrorContent(str)).GetPanel();
            }
        }

        private readonly DawnSession _session;
    }
}
