/*
 * Checks how InstallProgressTracker turns step weights and step fractions into one overall
 * percent.
 */
using System.Collections.Generic;
using Xunit;

namespace Dawn.Tests
{
    public class InstallProgressTrackerTests
    {
        [Fact]
        public void PercentAddsFinishedStepsToTheRunningStepsFraction()
        {
            var tracker = new InstallProgressTracker();
            var percents = new List<float>();
            tracker.PercentComplete += (s, percent) => percents.Add(percent);

            tracker.StartNewStep(10);
            tracker.UpdateStepComplete(1, 4);
            tracker.StartNewStep(90);
            tracker.UpdateStepComplete(1, 3);
            tracker.UpdateStepComplete(3, 3);

            // Traced: a step of weight 10 starts at 0, and 1 of 4 done gives 10×0.25=2.5. The next
            // step starts with 10 finished, giving 10. Then 1 of 3 of 90 adds 30 for 40, and 3 of
            // 3 gives 100.
            Assert.Equal(new[] { 0f, 2.5f, 10f, 40f, 100f }, percents);
        }
    }
}
