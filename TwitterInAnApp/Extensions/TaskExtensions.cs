/*
 * Races a task against a delay of the given length. If the task finishes first, the delay is
 * cancelled and the task's result or exception is returned. Otherwise a TimeoutException is thrown
 * without stopping the task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TwitterInAnApp.Extensions
{
    public static class TaskExtensions
    {
        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, TimeSpan timeout)
        {
            CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

            Task completedTask = await Task.WhenAny(task, Task.Delay(timeout, cancelTokenSource.Token));

            if (completedTask == task)
            {
                cancelTokenSource.Cancel();
                return await task;
            }
            else
            {
                throw new TimeoutException("The operation has timed out.");
            }
        }
    }
}
