/*
 * Base for every preflight check: callers use RunCheck, which hands RunCheckImpl to
 * Mixins.SafeCallMixin along with the concrete type's name, and ErrorPanel describes a failure.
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
            return Mixins.SafeCallMixin(RunCheckImpl, GetType().ToString(), "RunCheck");
        }
    }
}
