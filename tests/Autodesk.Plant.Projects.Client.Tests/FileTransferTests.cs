namespace Autodesk.Plant.Projects.Client.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using Autodesk.Plant.Common.Entities;
    using Xunit;

    public class FileTransferTests : IClassFixture<StandIn>
    {
        private readonly StandIn standIn;

        public FileTransferTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public async Task UploadFileSendsASmallFileInOneRequest()
        {
            // The test expects this 100-byte file to go in one request, so exactly one progress
            // report.
            var bytes = Bytes(100);
            var reports = new Reports();

            Assert.True(await this.standIn.Client.UploadFile(Upload("small", bytes), reports));

            Assert.Equal(bytes, this.standIn.Store.Objects["bucket/small"]);
            Assert.False(Assert.Single(reports).HasErrors);
        }

        [Fact]
        public async Task UploadFileSendsALargeFileInChunksOfOneSession()
        {
            // 4 * 1024 + 100 = 4196 bytes. With 1024-byte ranges that is four full ranges and a
            // last one of 100 bytes, from 4096 to 4195.
            var bytes = Bytes((4 * 1024) + 100);
            var reports = new Reports();
            var client = this.standIn.Client;
            client.ContentRangeDividerInBytes = 1024;
            client.ParallelChunks = 2;

            Assert.True(await client.UploadFile(Upload("large", bytes), reports));

            Assert.Equal(bytes, this.standIn.Store.Objects["bucket/large"]);
            // Parallel chunks may report in any order, so the reports are sorted by first byte
            // before comparing. End bytes are inclusive.
            Assert.Equal(
                new[] { (0L, 1023L), (1024L, 2047L), (2048L, 3071L), (3072L, 4095L), (4096L, 4195L) },
                reports.Select(x => (x.StartBytes, x.EndBytes)).OrderBy(x => x.Item1));
            Assert.All(reports, x => Assert.False(x.HasErrors));
        }

        [Fact]
        public async Task UploadFileThrowsWhenTheStorageServiceCannotBeReached()
        {
            // Binding to port 0 and stopping at once yields a loopback port with no listener, so
            // connections to it are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = new Uri($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/");
            listener.Stop();
            var reports = new Reports();

            using (var client = StandIn.CreateClient(address))
            {
                // With this divider the 2048-byte file splits into two ranges and the 100-byte
                // file does not.
                client.ContentRangeDividerInBytes = 1024;
                await Task.WhenAll(
                    Assert.ThrowsAsync<HttpRequestException>(() => client.UploadFile(Upload("unsent-small", Bytes(100)), reports)),
                    Assert.ThrowsAsync<HttpRequestException>(() => client.UploadFile(Upload("unsent-large", Bytes(2048)), reports)));
            }

            // Three failed reports: one for the small file and one for each of the two ranges of
            // the large one.
            Assert.Equal(3, reports.Count);
            Assert.All(reports, x => Assert.True(x.HasErrors));
        }

        [Fact]
        public async Task UploadFilesStoresEveryFile()
        {
            var requests = new List<UploadFileRequest> { Upload("first", Bytes(10)), Upload("second", Bytes(20)) };

            Assert.True(await this.standIn.Client.UploadFiles(requests));

            Assert.Equal(20, this.standIn.Store.Objects["bucket/second"].Length);
            Assert.Equal(10, this.standIn.Store.Objects["bucket/first"].Length);
        }

        [Fact]
        public async Task DownloadFileWritesTheObjectOrAnswersFalseWhenItIsMissing()
        {
            var bytes = Bytes(300);
            (await this.standIn.Http.PutAsync("oss/v2/buckets/bucket/objects/stored", new ByteArrayContent(bytes))).EnsureSuccessStatusCode();
            var file = Path.GetTempFileName();

            Assert.True(await this.standIn.Client.DownloadFile(new DownloadFileRequest { FileName = file, BucketKey = "bucket", ObjectKey = "stored" }));
            Assert.Equal(bytes, File.ReadAllBytes(file));
            Assert.False(await this.standIn.Client.DownloadFile(new DownloadFileRequest { FileName = file, BucketKey = "bucket", ObjectKey = "missing" }));
        }

        [Fact]
        public async Task DeleteFilesRemovesTheObjects()
        {
            this.standIn.Store.Objects["bucket/old1"] = Bytes(1);
            this.standIn.Store.Objects["bucket/old2"] = Bytes(1);
            var requests = new[] { "old1", "old2" }
                .Select(x => new DeleteFileRequest { BucketKey = "bucket", ObjectKey = x, AcmNamespace = "acm" }).ToList();

            Assert.True(await this.standIn.Client.DeleteFiles(requests));

            Assert.DoesNotContain("bucket/old1", this.standIn.Store.Objects.Keys);
            Assert.DoesNotContain("bucket/old2", this.standIn.Store.Objects.Keys);
        }

        [Fact]
        public async Task UploadFileOfAMissingFileThrowsBeforeSending()
        {
            var sent = this.standIn.Store.Requests.Count;
            var request = new UploadFileRequest { FileName = "/no/such/file", BucketKey = "bucket", ObjectKey = "none" };

            await Assert.ThrowsAsync<ArgumentException>(() => this.standIn.Client.UploadFile(request));

            Assert.Equal(sent, this.standIn.Store.Requests.Count);
        }

        private static byte[] Bytes(int count)
        {
            var bytes = new byte[count];
            // Seeding Random with the count makes the content repeatable for a given size.
            new Random(count).NextBytes(bytes);
            return bytes;
        }

        private static UploadFileRequest Upload(string objectKey, byte[] bytes)
        {
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, bytes);
            return new UploadFileRequest { FileName = file, BucketKey = "bucket", ObjectKey = objectKey, AcmNamespace = "acm" };
        }

        /// <summary>
        /// Collects progress reports. Report locks because chunks sent in parallel can report from
        /// several threads at once.
        /// </summary>
        private sealed class Reports : List<ProgressInfo>, IProgress<ProgressInfo>
        {
            public void Report(ProgressInfo value)
            {
                lock (this)
                {
                    this.Add(value);
                }
            }
        }
    }
}
