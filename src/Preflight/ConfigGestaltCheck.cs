/*
 * Passes only when the configuration's Gestalt value is at most 2 and its applications include all
 * five required canonical names; otherwise the outdated-installer screen is shown. It reads Config
 * directly, so it must run after ConfigInitialisedCheck has confirmed one exists.
 */
using System.Linq;
using System.Collections.Generic;
using Daybreak.Bootstrap.Models;
using Dawn.Gooey;

namespace Dawn.Preflight
{
  public class ConfigGestaltCheck : PreflightCheck
  {
    private readonly DawnSession _session;

    public ConfigGestaltCheck(DawnSession session) { _session = session; }

    protected override bool RunCheckImpl()
    {
        var appNames = new HashSet<string>(_session.Config.Applications.Select(app => app.CanonicalName));
        // A Gestalt of 3 fails even when every required application is listed.
        return _session.Config.Gestalt <= Dawn.Constants.Gestalt && appNames.Contains("oculus-librarian") &&
               appNames.Contains("oculus-runtime") && appNames.Contains("oculus-drivers") &&
               appNames.Contains("oculus-home") && appNames.Contains("oculus-client");
    }

    public override ErrorPanel ErrorPanel => new OutdatedInstallerErrorContent().GetPanel();
  }
}
