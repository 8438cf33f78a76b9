namespace Autodesk.Plant.Projects.Client.Internal
{
    using System;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Autodesk.Http;
    using Autodesk.Storage.Client;

    /// <summary>
    /// This class is used to implement multiple retries in sending a request to the Projects
    /// service. The construct waits three seconds times the attempt number before retrying and
    /// only allows four total attempts.
    /// </summary>
    public class ProjectsUploadRetrier : IProjectsUploadRetrier
    {
        private readonly ITaskDelay taskDelay;

        private const int MaximumAttempts = 4;
        private const int InitialDelayInSeconds = 3;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectsUploadRetrier"/> class.
        /// </summary>
        /// <param name="taskDelay">An instance of <see cref="ITaskDelay"/>.</param>
        public ProjectsUploadRetrier(ITaskDelay taskDelay)
        {
            this.taskDelay = taskDelay;
        }

        /// <summary>
        /// Runs the function with retries, with delays of %attempt_number%*3 seconds, up to a
        /// maximum of 4 attempts.
        /// </summary>
        /// <typeparam name="TResult">The return type of the function.</typeparam>
        /// <param name="function">The function to call with retries.</param>
        /// <param name="progress">An instance of <see cref="ProgressInfo"/>.</param>
        /// <param name="ct">An instance of <see cref="CancellationToken"/>.</param>
        /// <returns>The result of the function, or failure.</returns>
        public async Task<TResult> Retry<TResult>(Func<CancellationToken, Task<TResult>> function, ProgressInfo progress = null, CancellationToken ct = default)
        {
            // Counting starts at 1 so the wait after a failed attempt n is 3n seconds. Four
            // attempts give waits of 3, 6 and 9 seconds, 18 seconds in all before the last failure
            // is rethrown.
            var attempt = 1;

            while (attempt <= MaximumAttempts)
            {
                if (progress != null)
                {
                    // Holds the attempt now running. After a success it equals the number of
                    // attempts used.
                    progress.UploadAttempts = (uint)attempt;
                    // StartTime is reset only on the first attempt, so the elapsed time covers
                    // every retry and every delay.
                    if (attempt == 1)
                    {
                        progress.StartTime = DateTime.UtcNow;
                    }
                }

                try
                {
                    var result = await function(ct).ConfigureAwait(false);
                    return result;
                }
                catch (StorageServiceException storageServiceException)
                {
                    // Every failed attempt is recorded, including the last one, which is then
                    // rethrown.
                    progress?.ExceptionsThrown.Add(storageServiceException);
                    if (attempt == MaximumAttempts)
                    {
                        // A bare throw keeps the original exception and its stack trace for the
                        // caller.
                        throw;
                    }
                }
                catch (HttpResponseException httpResponseException)
                {
                    progress?.ExceptionsThrown.Add(httpResponseException);
                    if (attempt == MaximumAttempts)
                    {
                        throw;
                    }
                }
                catch (HttpRequestException httpRequestException)
                {
                    progress?.ExceptionsThrown.Add(httpRequestException);
                    if (attempt == MaximumAttempts)
                    {
                        throw;
                    }
                }
                catch (TaskCanceledException taskCanceledException)
                {
                    // The exception is recorded even when the token was cancelled and nothing more
                    // is retried.
                    progress?.ExceptionsThrown.Add(taskCanceledException);

                    // In this specific situation we have a task canceled exception. If the token is
                    // not canceled it means that the timeout was reached. The http client has a
                    // timeout of 100 seconds, but unfortunately the PostAsJsonAsync and the other
                    // Async methods do not take these in account (they are only used for single
                    // communication). A possible alternative is to build another function that uses
                    // the http client to build up the message and then send the commands using the
                    // .SendAsync method. So, this section retries if the timeout is reached, but
                    // not if we receive a task canceled due to the task being actually canceled.
                    if (attempt == MaximumAttempts || ct.IsCancellationRequested)
                    {
                        throw;
                    }
                }
                catch (Exception unknownException)
                {
                    progress?.ExceptionsThrown.Add(unknownException);
                    // Any other exception is also retried. If cancellation was requested, the loop
                    // stops here instead.
                    if (attempt == MaximumAttempts || ct.IsCancellationRequested)
                    {
                        throw;
                    }
                }

                // This wait is outside the try, so a cancellation during the delay leaves Retry at
                // once and is not added to ExceptionsThrown.
                await this.taskDelay.Delay(TimeSpan.FromSeconds(InitialDelayInSeconds * attempt), ct).ConfigureAwait(false);
                ++attempt; // If the attempt ends up being 5 the while loop will exit.
            }

            // Reached only if MaximumAttempts were below 1. Otherwise the last attempt always
            // returns or throws.
            throw new InvalidOperationException("The code should have either returned the result of the function call or thrown the appropriate handled exception.");
        }
    }
}
