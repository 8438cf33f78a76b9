namespace Autodesk.Plant.Projects.Client.Internal
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This class is used to create a proxy around the System.Threading.Task.Delay static method.
    /// </summary>
    public class TaskDelay : ITaskDelay
    {
        /// <summary>
        /// Delay for the amount of time specified.
        /// </summary>
        /// <param name="timeSpan">An instance of <see cref="TimeSpan"/>.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>An instance of <see cref="Task"/>.</returns>
        public Task Delay(TimeSpan timeSpan, CancellationToken ctx)
        {
            // When the token is cancelled, the returned task ends as cancelled rather than waiting
            // out the full time span.
            return Task.Delay(timeSpan, ctx);
        }
    }
}
