/*
 * Tests ProjectsUploadRetrier with the test class itself as its delay source: Delay records each
 * requested wait and returns at once, so retries run without real waiting. calls counts the
 * invocations of the retried function, and progress collects attempts and thrown exceptions. xUnit
 * builds a new instance for each test, so all three start empty.
 */
namespace Autodesk.Plant.Projects.Client.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Autodesk.Plant.Projects.Client.Internal;
    using Autodesk.Storage.Client;
    using Xunit;

    public class ProjectsUploadRetrierTests : ITaskDelay
    {
        private readonly List<TimeSpan> waits = new List<TimeSpan>();
        private readonly ProgressInfo progress = new ProgressInfo(0, "file", 1, 1, 1, 0, 0);
        private int calls;

        Task ITaskDelay.Delay(TimeSpan timeSpan, CancellationToken ctx)
        {
            this.waits.Add(timeSpan);
            return Task.CompletedTask;
        }

        [Fact]
        public async Task RetriesWithGrowingWaitsUntilTheFunctionSucceeds()
        {
            // Fails on the first two calls and succeeds on the third: three attempts, two recorded
            // exceptions, and waits of 3 then 6 seconds between them.
            var result = await new ProjectsUploadRetrier(this).Retry(
                ct => ++this.calls < 3 ? throw new StorageServiceException("busy") : Task.FromResult("done"),
                this.progress);

            Assert.Equal("done", result);
            Assert.Equal(3u, this.progress.UploadAttempts);
            Assert.Equal(2, this.progress.ExceptionsThrown.Count);
            Assert.Equal(new[] { TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(6) }, this.waits);
        }

        [Fact]
        public async Task ThrowsAfterTheFourthAttempt()
        {
            // A function that always throws gives four calls, each recorded, before the last
            // exception is passed on.
            await Assert.ThrowsAsync<HttpRequestException>(() => new ProjectsUploadRetrier(this).Retry<string>(
                ct => { this.calls++; throw new HttpRequestException("down"); },
                this.progress));

            Assert.Equal(4, this.calls);
            Assert.Equal(4, this.progress.ExceptionsThrown.Count);
        }

        [Fact]
        public async Task DoesNotRetryACancelledTask()
        {
            // With the token already cancelled, the function runs once and no wait is requested.
            await Assert.ThrowsAsync<TaskCanceledException>(() => new ProjectsUploadRetrier(this).Retry<string>(
                ct => { this.calls++; throw new TaskCanceledException(); },
                this.progress,
                new CancellationToken(true)));

            Assert.Equal(1, this.calls);
            Assert.Empty(this.waits);
        }
    }
}
