/*
 * Waits on the session's config and fails if it is still null, with a connection-failure panel as
 * its error screen.
 */
using Dawn.Gooey;

namespace Dawn.Preflight {
    public class ConfigInitialisedCheck : PreflightCheck {
        public ConfigInitialisedCheck(DawnSession session) {
            _session = session;
        }

        protected override bool RunCheckImpl() {
            // AwaitConfig is called first, so Config is read only after that call returns.
            _session.AwaitConfig();
            return _session.Config != null;
        }

        public override ErrorPanel ErrorPanel =>
            (new ConnectionFailureErrorContent()).GetPanel();

        private readonly DawnSession _session;
    }
}
