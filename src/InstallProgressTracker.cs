using System;

namespace Dawn
{
    /// <summary>
    /// Turns each setup step's own progress into overall percent: the shares of the finished
    /// steps plus the running step's fraction of its share.
    /// </summary>
    public class InstallProgressTracker
    {
        private int _finishedPercent;
        private int _stepPercent;

        public event EventHandler<float> PercentComplete;

        /// <summary>
        /// Starting a step finishes the one before it.
        /// </summary>
        public void StartNewStep(int percentOfTotal)
        {
            _finishedPercent += _stepPercent;
            _stepPercent = percentOfTotal;
            PercentComplete?.Invoke(this, _finishedPercent);
        }

        public void UpdateStepComplete(ulong done, ulong total)
        {
            var fraction = (float)done / total;
            PercentComplete?.Invoke(this, _finishedPercent + _stepPercent * fraction);
        }
    }
}
