namespace Autodesk.Plant.Projects.Client
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This interface is a wrapper around the static method Task.Delay, so that it can be wrapped
    /// in a mock.
    /// </summary>
    public interface ITaskDelay
    {
        /// <summary>
        /// Delay for the amount of time specified.
        /// </summary>
        /// <param name="timeSpan">An instance of <see cref="TimeSpan"/>.</param>
        /// <param name="ctx">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>An instance of <see cref="Task"/>.</returns>
        Task Delay(TimeSpan timeSpan, CancellationToken ctx);
    }
}
