/*
 * Base for preflight checks. Callers use RunCheck, which passes RunCheckImpl to
 * Mixins.SafeCallMixin with the concrete type name and the name RunCheck; ErrorPanel supplies the
 * screen for a failure.
 */
using Daybreak.Core;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    public abstract class PreflightCheck
    {
        public abstract ErrorPanel ErrorPanel { get; }
        protected abstract bool RunCheckImpl();

        public bool RunCheck()
        {
            return Mixins.SafeCallMixin(RunCheckImpl, GetType().ToString(), nameof(RunCheck));
        }
    }
}
