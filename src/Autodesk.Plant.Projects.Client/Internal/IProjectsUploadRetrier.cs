namespace Autodesk.Plant.Projects.Client.Internal
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This interface defines a generic retry method that will run a function with certain amount
    /// of retries.
    /// </summary>
    public interface IProjectsUploadRetrier
    {
        /// <summary>
        /// Retry the current function that is being passed. If the function fails it will be
        /// retried with an incremented delay between attempts.
        /// </summary>
        /// <typeparam name="TResult">The return type of the functions.</typeparam>
        /// <param name="function">An instance of <see cref="Func{T,TResult}"/>.</param>
        /// <param name="progress">An instance of <see cref="ProgressInfo"/>.</param>
        /// <param name="ct">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>The result of the function passed in.</returns>
        Task<TResult> Retry<TResult>(Func<CancellationToken, Task<TResult>> function, ProgressInfo progress = null, CancellationToken ct = default);
    }
}
