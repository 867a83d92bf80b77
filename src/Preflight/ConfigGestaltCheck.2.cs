/*
 * Fails unless the session config's Gestalt is no higher than Dawn.Constants.Gestalt and the
 * config lists all five required canonical application names. On failure it supplies the
 * outdated-installer error panel.
 */
using System.Collections.Generic;
using System.Linq;
using Dawn.Gooey;

namespace Dawn.Preflight {
    public class ConfigGestaltCheck : PreflightCheck {
        public ConfigGestaltCheck(DawnSession session) {
            _session = session;
        }

        protected override bool RunCheckImpl() {
            // A set is used for the lookups; duplicate names collapse, and extra applications do
            // not affect the result.
            var requiredApps = new HashSet<string>(_session.Config.Applications.Select(
                app => app.CanonicalName));

            // For example, a config Gestalt of 3 fails against a constant of 2, even when every
            // name is present.
            return _session.Config.Gestalt <= Dawn.Constants.Gestalt &&
                   requiredApps.Contains("oculus-librarian") &&
                   requiredApps.Contains("oculus-runtime") &&
                   requiredApps.Contains("oculus-drivers") &&
                   requiredApps.Contains("oculus-home") &&
                   requiredApps.Contains("oculus-client");
        }

        public override ErrorPanel ErrorPanel =>
            (new OutdatedInstallerErrorContent()).GetPanel();

        private readonly DawnSession _session;
    }
}
