/*
 * Abstract base for every setup step. Install and Uninstall run the subclass's implementation
 * through a shared wrapper, tagged with the step's type and the operation name. OnStart registers
 * the step's weight with the progress tracker, which is null during uninstall.
 */
using Daybreak.Core;
using System.Threading;

namespace Dawn.Setup
{
    public abstract class SetupStep
    {
        protected readonly DawnSession _session;
        protected readonly CancellationToken _token;
        protected readonly InstallProgressTracker _tracker;

        protected abstract bool InstallImpl();
        protected abstract bool UninstallImpl();

        /// <summary>
        /// The step's share of overall progress, passed to the tracker when the step starts; for
        /// example 10 for redistributables and 1 for most other steps.
        /// </summary>
        public abstract int PercentOfTotalSetup { get; }

        public SetupStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker)
        {
            _session = session;
            _token = token;
            _tracker = tracker;
        }

        public void OnStart()
        {
            // The null check allows the uninstall path, which builds steps without a tracker.
            _tracker?.StartNewStep(PercentOfTotalSetup);
        }

        public bool Install()
        {
            return Mixins.SafeCallMixin(this.InstallImpl, this.GetType().ToString(), nameof(Install));
        }

        public bool Uninstall()
        {
            return Mixins.SafeCallMixin(this.UninstallImpl, this.GetType().ToString(), nameof(Uninstall));
        }
    }
}
