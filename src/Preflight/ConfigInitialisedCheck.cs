/*
 * Waits for the session's configuration to be awaited and passes only if a configuration was
 * obtained; a missing configuration is reported with the connection-failure screen.
 */
using Dawn.Gooey;

namespace Dawn.Preflight
{
    public class ConfigInitialisedCheck : PreflightCheck
    {
        private readonly DawnSession _session;

        public ConfigInitialisedCheck(DawnSession session) { _session = session; }

        protected override bool RunCheckImpl()
        {
            _session.AwaitConfig();
            return _session.Config != null;
        }

        public override ErrorPanel ErrorPanel => new ConnectionFailureErrorContent().GetPanel();
    }
}
