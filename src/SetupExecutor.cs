using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dawn
{
    /// <summary>
    /// Runs setup work off the UI thread and remembers every task, so that the controller can wait
    /// for all of them before the process exits.
    /// </summary>
    public static class SetupExecutor
    {
        private static readonly List<Task> Tasks = new List<Task>();

        public static Task<T> Run<T>(Func<T> work, CancellationToken token)
        {
            var task = Task.Run(work, token);
            lock (Tasks)
            {
                Tasks.Add(task);
            }
            return task;
        }

        public static Task Completion()
        {
            lock (Tasks)
            {
                return Task.WhenAll(Tasks.ToArray());
            }
        }
    }
}
