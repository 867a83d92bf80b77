/*
 * Only a clean install needs a destination, so the check fails only when a clean install has no
 * install path. Both error screens quote the configuration's required size; a drive-letter
 * override flag selects the ineligible-drive screen rather than the disk-space one.
 */
using Daybreak.Win32;
using Dawn.Gooey;

namespace Dawn.Preflight
{
  public class InstallLocationCheck : PreflightCheck
  {
    private readonly DawnSession _session;

    public InstallLocationCheck(DawnSession session) { _session = session; }

    protected override bool RunCheckImpl()
    {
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
        var required = Shlwapi.FormatByteSize(_session.Config.RequiredDiskSpace);
        if (_session.Flags.DriveLetterOverride != null)
        {
          return new IneligibleDriveSelectedErrorContent(required).GetPanel();
        }

        return new InsufficientDiskSpaceErrorContent(required).GetPanel();
      }
    }
  }
}
