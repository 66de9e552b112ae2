using System;
using System.Threading;
using System.Threading.Tasks;

namespace RstUtils
{
    public static class PeriodicTask
    {
        /// <summary>
        /// Runs the action once a period until the token is cancelled; the task then ends normally.
        /// </summary>
        public static async Task Run(TimeSpan period, CancellationToken token, Action action)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(period, token);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                action();
            }
        }
    }
}
