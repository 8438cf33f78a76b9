// Stand-in for the maker's Autodesk.Storage.Client library: a client of the object storage service (OSS)
// that sends real HTTP requests through HttpClient to the base address of its RestClientOptions.
namespace Autodesk.Storage.Client
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;
    using Autodesk.Http;
    using Autodesk.Storage.Client.Entities;

    /// <summary>
    /// A client of the object storage service.
    /// </summary>
    public interface IStorageServiceClient : IDisposable
    {
        /// <summary>
        /// Stores the whole content of the request in one request.
        /// </summary>
        Task<HttpResponseMessage> RawUpload(UploadRequest request, CancellationToken ct);

        /// <summary>
        /// Stores one range of the content, in the upload session given.
        /// </summary>
        Task<HttpResponseMessage> ResumableUpload(UploadRequest request, Func<Stream> partialStream, ContentRangeHeaderValue range, string sessionId, CancellationToken ct);

        /// <summary>
        /// Reads an object; null when it does not exist.
        /// </summary>
        Task<DownloadResponse> RawDownload(DownloadRequest request, CancellationToken ct);

        /// <summary>
        /// Deletes an object.
        /// </summary>
        Task DeleteObject(DeleteObjectRequest request, CancellationToken ct);
    }

    /// <summary>
    /// Creates <see cref="IStorageServiceClient"/> instances.
    /// </summary>
    public interface IStorageServiceClientFactory
    {
        /// <summary>
        /// Creates a client of the storage service that the options name.
        /// </summary>
        IStorageServiceClient Create(RestClientOptions options);
    }

    /// <summary>
    /// The default <see cref="IStorageServiceClientFactory"/>.
    /// </summary>
    public class StorageServiceClientFactory : IStorageServiceClientFactory
    {
        /// <inheritdoc/>
        public IStorageServiceClient Create(RestClientOptions options) => new StorageServiceClient(options);
    }

    /// <summary>
    /// Thrown when the storage service answers with an unsuccessful status.
    /// </summary>
    public class StorageServiceException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StorageServiceException"/> class.
        /// </summary>
        public StorageServiceException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A <see cref="IStorageServiceClient"/> over <see cref="HttpClient"/>.
    /// </summary>
    public class StorageServiceClient : IStorageServiceClient
    {
        private readonly HttpClient httpClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageServiceClient"/> class.
        /// </summary>
        public StorageServiceClient(RestClientOptions options)
        {
            this.httpClient = new HttpClient { BaseAddress = options.BaseAddress };
        }

        /// <inheritdoc/>
        public Task<HttpResponseMessage> RawUpload(UploadRequest request, CancellationToken ct)
        {
            var content = new StreamContent(request.ContentStreamMarshaller());
            content.Headers.ContentType = request.ContentType;
            content.Headers.ContentDisposition = request.ContentDisposition;
            content.Headers.ContentLength = request.ContentLength;
            return this.Send(HttpMethod.Put, request, string.Empty, content, null, ct);
        }

        /// <inheritdoc/>
        public Task<HttpResponseMessage> ResumableUpload(UploadRequest request, Func<Stream> partialStream, ContentRangeHeaderValue range, string sessionId, CancellationToken ct)
        {
            var content = new StreamContent(partialStream());
            content.Headers.ContentType = request.ContentType;
            content.Headers.ContentRange = range;
            return this.Send(HttpMethod.Put, request, "/resumable", content, sessionId, ct);
        }

        /// <inheritdoc/>
        public async Task<DownloadResponse> RawDownload(DownloadRequest request, CancellationToken ct)
        {
            using (var response = await this.Send(HttpMethod.Get, request, string.Empty, null, null, ct, HttpStatusCode.NotFound).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }

                var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return new DownloadResponse { Body = new MemoryStream(body) };
            }
        }

        /// <inheritdoc/>
        public Task DeleteObject(DeleteObjectRequest request, CancellationToken ct)
        {
            return this.Send(HttpMethod.Delete, request, string.Empty, null, null, ct);
        }

        /// <inheritdoc/>
        public void Dispose() => this.httpClient.Dispose();

        private async Task<HttpResponseMessage> Send(HttpMethod method, ObjectRequest request, string suffix, HttpContent content, string sessionId, CancellationToken ct, HttpStatusCode? allowedStatus = null)
        {
            var path = $"oss/v2/buckets/{Uri.EscapeDataString(request.BucketKey)}/objects/{Uri.EscapeDataString(request.ObjectKey)}{suffix}";
            using (var message = new HttpRequestMessage(method, path) { Content = content })
            {
                if (request.AcmSession?.Namespace != null)
                {
                    message.Headers.Add("x-ads-acm-namespace", request.AcmSession.Namespace);
                    message.Headers.Add("x-ads-acm-check-groups", request.AcmSession.CheckGroups.ToString());
                }

                if (sessionId != null)
                {
                    message.Headers.Add("Session-Id", sessionId);
                }

                var response = await this.httpClient.SendAsync(message, ct).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode && response.StatusCode != allowedStatus)
                {
                    throw new StorageServiceException($"{method} {path} answered {(int)response.StatusCode} {response.StatusCode}.");
                }

                return response;
            }
        }
    }

    /// <summary>
    /// One range of a content being uploaded in parts.
    /// </summary>
    public struct ContentRange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentRange"/> struct.
        /// </summary>
        public ContentRange(ContentRangeHeaderValue header)
        {
            this.Header = header;
        }

        /// <summary>
        /// Gets the Content-Range header of this range.
        /// </summary>
        public ContentRangeHeaderValue Header { get; }

        /// <summary>
        /// Gets the number of bytes in this range.
        /// </summary>
        public long Length => this.Header.To.Value - this.Header.From.Value + 1;
    }

    /// <summary>
    /// Splits a content length into consecutive ranges of at most a given size.
    /// </summary>
    public class ContentRangeSequence
    {
        private readonly long rangeSize;
        private readonly long totalLength;
        private long next;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentRangeSequence"/> class.
        /// </summary>
        public ContentRangeSequence(long rangeSize, long totalLength)
        {
            this.rangeSize = rangeSize;
            this.totalLength = totalLength;
        }

        /// <summary>
        /// Gets the current range, or null before the first and after the last.
        /// </summary>
        public ContentRange? CurrentRange { get; private set; }

        /// <summary>
        /// Moves to the first range, or to the one after the current; false when there is none.
        /// </summary>
        public bool MoveFirstOrNext()
        {
            if (this.next >= this.totalLength)
            {
                this.CurrentRange = null;
                return false;
            }

            var to = Math.Min(this.next + this.rangeSize, this.totalLength) - 1;
            this.CurrentRange = new ContentRange(new ContentRangeHeaderValue(this.next, to, this.totalLength));
            this.next = to + 1;
            return true;
        }
    }

    /// <summary>
    /// A read-only view of a given number of bytes of another stream, from its position when the view is made.
    /// The other stream is left open.
    /// </summary>
    public class PartialStream : Stream
    {
        private readonly Stream inner;
        private readonly long start;
        private readonly long length;

        /// <summary>
        /// Initializes a new instance of the <see cref="PartialStream"/> class.
        /// </summary>
        public PartialStream(Stream inner, long length)
        {
            this.inner = inner;
            this.start = inner.Position;
            this.length = length;
        }

        /// <inheritdoc/>
        public override bool CanRead => true;

        /// <inheritdoc/>
        public override bool CanSeek => true;

        /// <inheritdoc/>
        public override bool CanWrite => false;

        /// <inheritdoc/>
        public override long Length => this.length;

        /// <inheritdoc/>
        public override long Position
        {
            get => this.inner.Position - this.start;
            set => this.inner.Position = this.start + value;
        }

        /// <inheritdoc/>
        public override int Read(byte[] buffer, int offset, int count)
        {
            return this.inner.Read(buffer, offset, (int)Math.Min(count, Math.Max(0, this.length - this.Position)));
        }

        /// <inheritdoc/>
        public override long Seek(long offset, SeekOrigin origin)
        {
            var origins = new[] { 0, this.Position, this.length };
            return this.Position = origins[(int)origin] + offset;
        }

        /// <inheritdoc/>
        public override void Flush()
        {
        }

        /// <inheritdoc/>
        public override void SetLength(long value) => throw new NotSupportedException();

        /// <inheritdoc/>
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
