/*
 * Wraps two injected clients behind one project API: a fluent REST client for hub, project, folder
 * and file-reference endpoints, and a storage client that uploads, downloads and deletes stored
 * objects. Most project calls validate a request, serialize it into a single-resource JSON:API
 * document and send it under projects/{plantId}/host/{hostId}. A file at or below
 * ContentRangeDividerInBytes goes up in one raw upload; a larger file is cut into ranges and sent
 * as resumable chunks in batches of ParallelChunks, all tagged with one session id. A semaphore
 * sized by ParallelChunks is shared by every upload on the instance, so concurrent uploads of
 * several files compete for the same slots.
 */
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.JsonApi;
using Autodesk.Plant.Common.Entities;
using Autodesk.Plant.Projects.Client.Internal;
using Autodesk.Storage.Client.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.Extensions.DependencyInjection;
using Autodesk.Extensions;
using Autodesk.JsonApi.Model;
using Autodesk.JsonApi.Serialization;
using Autodesk.Storage.Client;

namespace Autodesk.Plant.Projects.Client
{
    public class PlantProjectsClient : IPlantProjectsClient, IDisposable
    {
        #region Private fields
        /// <summary>
        /// Fluent REST client that builds every hub and project request; owned by this instance and
        /// disposed with it.
        /// </summary>
        readonly Http.Fluent.IFluentRestServiceClient _restClient;
        /// <summary>
        /// Storage client behind the raw, resumable and download transfers and the object deletes;
        /// also disposed with this instance.
        /// </summary>
        readonly IStorageServiceClient _storageServiceClient;
        /// <summary>
        /// Camel-case settings with DocumentJsonConverter added, used to send and read JSON:API
        /// bodies; request resources themselves are serialized with separate null-ignoring
        /// settings.
        /// </summary>
        readonly JsonSerializerSettings _jsonSerializerSettings;
        /// <summary>
        /// Wraps every storage upload call, whether one raw upload or one chunk, and receives that
        /// call's ProgressInfo.
        /// </summary>
        readonly IProjectsUploadRetrier _retrier;

        /// <summary>
        /// Delay helper handed only to the retrier in the constructor.
        /// </summary>
        readonly ITaskDelay _delay = new TaskDelay();
        /// <summary>
        /// Caps how many storage upload calls run at once across all uploads on this instance;
        /// replaced each time ParallelChunks is set.
        /// </summary>
        SemaphoreSlim _uploadThrottle;
        bool _disposedValue;
        #endregion

        #region Public properties

        /// <summary>
        /// Backing value for ParallelChunks, kept as a private auto-property.
        /// </summary>
        uint _parallelChunks { get; set; }

        /// <summary>
        /// Size of each chunk and also the threshold between a single raw upload and a chunked
        /// resumable upload; a file whose length equals it still goes up in one request.
        /// </summary>
        public ulong ContentRangeDividerInBytes { get; set; }

        /// <summary>
        /// Sets both how many chunks one batch reads and starts before awaiting them, and the count
        /// of the shared upload semaphore.
        /// </summary>
        public uint ParallelChunks
        {
            get { return _parallelChunks; }
            set
            {
                _parallelChunks = value;
                // The uint is cast to int for the semaphore's initial count, so the number of free
                // slots equals the assigned value.
                _uploadThrottle = new SemaphoreSlim((int)value);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Takes ownership of both clients: Dispose disposes them even though they were supplied by
        /// the caller.
        /// </summary>
        public PlantProjectsClient(IFluentRestServiceClient restClient, ISerializationSettingsProvider serializationSettingsProvider, IStorageServiceClient storageServiceClient)
        {
            _restClient = restClient;
            _storageServiceClient = storageServiceClient;
            // Settings are built first so the document converter below is added to the same
            // instance used by every JSON:API call.
            _jsonSerializerSettings = serializationSettingsProvider.CreateJsonSerializerSettings(JsonPropertyNameCase.CamelCase);
            _jsonSerializerSettings.Converters.Add(new DocumentJsonConverter());
            // 5242880 is 5 × 1024 × 1024 bytes, so by default a chunk is 5 MiB.
            ContentRangeDividerInBytes = 5242880;
            // Assigned through the property rather than the field so the setter also creates the
            // upload semaphore with 8 slots; without this no upload could wait on it.
            ParallelChunks = 8;
            // The retrier is built after _delay is initialized, since field initializers run
            // before the constructor body.
            _retrier = new ProjectsUploadRetrier(_delay);
        }
        #endregion

        #region Disposal
        /// <summary>
        /// Standard dispose pattern: the flag makes repeated calls no-ops, and managed clients are
        /// released only when called with disposing true; with no finalizer declared, the false
        /// path is reachable only from a derived class.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _restClient.Dispose();
                    _storageServiceClient.Dispose();
                }
                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Delegates to the protected overload with disposing true, which disposes the REST and
            // storage clients.
            Dispose(true);
        }
        #endregion

        #region Upload/Downloading files


        /// <summary>
        /// Starts one UploadFile task per request without waiting between them, then awaits them
        /// all; concurrency of the actual storage calls is still limited by the shared semaphore.
        /// Each request is validated just before its task starts, so a later invalid request throws
        /// after earlier uploads are already running. The individual bool results are not
        /// inspected: the method returns true once every task completes, and any task's exception
        /// surfaces from the await.
        /// </summary>
        public async Task<bool> UploadFiles(ICollection<UploadFileRequest> requests, IProgress<ProgressInfo> progress = null, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(requests, nameof(requests));
            // An empty collection is rejected here, before any file is touched.
            Check.IsPositive(requests.Count, nameof(requests.Count));

            List<Task> uploads = new List<Task>();

            foreach (UploadFileRequest request in requests)
            {
                Check.IsNotNullOrWhitespace(request.FileName, nameof(request.FileName));
                // Existence is checked at call time only; the file is opened again later, inside
                // UploadFile.
                Check.IsTrue(System.IO.File.Exists(request.FileName), nameof(request.FileName));
                Check.IsNotNullOrWhitespace(request.BucketKey, nameof(request.BucketKey));
                Check.IsNotNullOrWhitespace(request.ObjectKey, nameof(request.ObjectKey));

                var t = UploadFile(request, progress, ctx);
                uploads.Add(t);
            }

            await Task.WhenAll(uploads).ConfigureAwait(false);

            return true;

        }
        /// <summary>
        /// Opens the file for reading while allowing other writers, builds one UploadRequest that
        /// describes the whole object, then chooses between a single raw upload and a chunked
        /// resumable upload by comparing the length to ContentRangeDividerInBytes. Returns the
        /// success status of the raw upload on the small path and true after all chunks finish on
        /// the chunked path; failures surface as exceptions.
        /// </summary>
        public async Task<bool> UploadFile(UploadFileRequest request, IProgress<ProgressInfo> progress = null, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.FileName, nameof(request.FileName));
            Check.IsTrue(System.IO.File.Exists(request.FileName), nameof(request.FileName));
            Check.IsNotNullOrWhitespace(request.BucketKey, nameof(request.BucketKey));
            Check.IsNotNullOrWhitespace(request.ObjectKey, nameof(request.ObjectKey));

            // Chunk buffers of the current batch, tracked so they can be disposed after the batch
            // completes or in the finally block if it fails.
            var memoryStreams = new List<MemoryStream>();
            var tasks = new List<Task>();

            try
            {
                // FileShare.ReadWrite lets the file stay open elsewhere, even for writing, while
                // this upload reads it.
                using (var dataStream = File.Open(request.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Length is taken once here; it sizes the disposition header, the request
                    // length and the chunk ranges, so bytes appended later are not included.
                    var contentLength = dataStream.Length;
                    var contentType = "application/octet-stream";

                    // Shared by both paths: the raw upload sends it as-is, and every resumable
                    // chunk sends it along with its own range header and stream.
                    UploadRequest uploadRequest = new UploadRequest() {
                        BucketKey = request.BucketKey,
                        ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment") {
                            FileName = request.FileName,
                            Size = contentLength,
                            CreationDate = DateTimeOffset.UtcNow,
                            ModificationDate = DateTimeOffset.UtcNow,
                            ReadDate = DateTimeOffset.UtcNow,
                    },
                        ContentStreamMarshaller = () => File.Open(request.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite),
                        ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType),
                        ObjectKey = request.ObjectKey,
                        ContentLength = contentLength,
                        AcmSession = new AcmSession() {
                            CheckGroups = true,
                            Namespace = request.AcmNamespace
                        }
                    };


                    // Example with the 5 MiB default: a 3,000,000-byte file takes this
                    // single-request branch; a 12,582,912-byte file skips it and is chunked.
                    if (contentLength <= (long)ContentRangeDividerInBytes)

                    {
                        // Describes the whole file as chunk 0 of 1, spanning bytes 0 to
                        // contentLength − 1; for a 3,000,000-byte file that is 0 to 2,999,999.
                        ProgressInfo info = new ProgressInfo(0, request.FileName, contentLength, contentLength, 1, 0, contentLength - 1);

                        // Takes one slot of the shared semaphore before the call so a small file
                        // counts against the same limit as chunks; cancellation while waiting
                        // throws without ever taking the slot.
                        await _uploadThrottle.WaitAsync(ctx).ConfigureAwait(false);
                        try
                        {
                            var response = await _retrier.Retry(
                                ct => _storageServiceClient.RawUpload(uploadRequest, ct),
                                info,
                                ctx)
                            .ConfigureAwait(false);

                            // A null response or a non-success status yields false rather than an
                            // exception, so callers must check the result.
                            return response != null && response.IsSuccessStatusCode;

                        }
                        catch (Exception)
                        {
                            // Marks the progress record failed before rethrowing, so the report in
                            // the finally block carries the error flag.
                            info.HasErrors = true;
                            throw;
                        }
                        finally
                        {
                            // Progress is reported once, after success or failure, with the end
                            // time stamped just before reporting.
                            if (progress != null)
                            {
                                info.EndTime = DateTime.UtcNow;
                                progress.Report(info);
                            }

                            // Released in finally so a failed or cancelled upload still frees its
                            // slot for other uploads.
                            _uploadThrottle.Release();
                        }
                    }

                    // Yields the file's byte ranges one at a time, each no larger than
                    // ContentRangeDividerInBytes; CurrentRange supplies the length and
                    // Content-Range header of each chunk.
                    var contentRangeSequence = new ContentRangeSequence((long)ContentRangeDividerInBytes, contentLength);

                    // Number of chunks, computed by ceiling division in
                    // GetAmountOfUploadsScheduled.
                    var amountOfUploadsScheduled = GetAmountOfUploadsScheduled(contentLength);

                    // One id per file, passed to every chunk so the storage service can group the
                    // chunks of this upload.
                    var sessionId = Guid.NewGuid();

                    // Counts chunks started so far; it is also passed as each chunk's zero-based
                    // index.
                    var uploadsPerformed = 0;

                    // Outer loop runs one batch per pass. Example with defaults: a 52,428,800-byte
                    // file has 10 chunks, so the first pass starts 8 and the second starts 2.
                    while (uploadsPerformed < amountOfUploadsScheduled)
                    {
                        for (var i = 0; i < ParallelChunks; i++)
                        {
                            // Stops a partial final batch once every chunk has been started.
                            if (uploadsPerformed == amountOfUploadsScheduled)
                                break;

                            // Advances to the next range; it must stay in step with the sequential
                            // reads below, because the ranges and the stream position both move
                            // forward by the same chunk sizes.
                            contentRangeSequence.MoveFirstOrNext();

                            var chunkSize = contentRangeSequence.CurrentRange.Value.Length;

                            // Each chunk gets its own buffer, so with defaults a full batch holds
                            // about 8 × 5 MiB = 40 MiB in memory.
                            var buffer = new byte[chunkSize];

                            // Reads sequentially from the single open stream, so chunk data comes
                            // from the file in range order; each read finishes before the next
                            // chunk is read.
                            await dataStream.ReadAsync(buffer, 0, (int)chunkSize, ctx).ConfigureAwait(false);
                            var memStream = new MemoryStream(buffer);
                            memoryStreams.Add(memStream);

                            // Position 0 and the chunk length, because each buffer holds exactly
                            // one chunk.
                            var partialStream = GetPartialStream(memStream, 0, chunkSize);

                            // Started but not awaited, so the chunks of one batch upload
                            // concurrently, each waiting for its own semaphore slot inside
                            // DoUpload.
                            var task = DoUpload(
                                uploadRequest,
                                partialStream,
                                contentRangeSequence.CurrentRange.Value.Header,
                                sessionId.ToString(),
                                request.FileName,
                                uploadsPerformed,
                                amountOfUploadsScheduled,
                                progress,
                                ctx);

                            tasks.Add(task);
                            uploadsPerformed++;
                        }

                        // The whole batch must finish before its buffers are disposed and the next
                        // batch is read; any failed chunk throws here and stops later batches.
                        await Task.WhenAll(tasks).ConfigureAwait(false);
                        tasks.Clear();

                        // Frees the batch's buffers and empties the list so the finally block does
                        // not hold or see them again.
                        memoryStreams.ForEach(x => x.Dispose());
                        memoryStreams.Clear();
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Covers the failure path, where a batch threw before its buffers were disposed;
                // on success the list is already empty.
                memoryStreams.ForEach(x => x.Dispose());
            }

            // Reached only by the chunked path once every batch has completed; the single-request
            // path returned earlier.
            return true;
        }

        /// <summary>
        /// Downloads one stored object into a local file and returns false only when the storage
        /// client returns no response.
        /// </summary>
        public async Task<bool> DownloadFile(DownloadFileRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.BucketKey, nameof(request.BucketKey));
            Check.IsNotNullOrWhitespace(request.ObjectKey, nameof(request.ObjectKey));
            Check.IsNotNullOrWhitespace(request.FileName, nameof(request.FileName));

            DownloadRequest downloadRequest = new DownloadRequest() {
                AcmSession = new AcmSession() {
                    CheckGroups = true,
                    Namespace = request.AcmNamespace
                },
                BucketKey = request.BucketKey,
                ObjectKey = request.ObjectKey
            };

            var storageResponse = await _storageServiceClient.RawDownload(downloadRequest, ctx).ConfigureAwait(false);

            if (storageResponse == null)
                return false;

            // FileMode.Create overwrites any existing file at this path, so it is replaced only
            // after the storage call has returned a response.
            using (FileStream fileStream = new FileStream(request.FileName, FileMode.Create, FileAccess.Write)) {
                await storageResponse.Body.CopyToAsync(fileStream).ConfigureAwait(false);
                return true;
            }

        }
        #endregion

        #region Projects

        /// <summary>
        /// Lists hubs with a GET on hubs and returns the parsed JSON:API response.
        /// </summary>
        public async Task<JsonApiResponse> GetA360Hubs(CancellationToken ctx = default(CancellationToken))
        {
            var result = await _restClient.BuildRequest()
                                          .GET
                                          .AddPath("hubs")
                                          .GetJsonApi(_jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// GET on hubs/{hubId}/projects; a blank hub id fails before any request is built.
        /// </summary>
        public async Task<JsonApiResponse> GetA360HubProjects(string hubId, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNullOrWhitespace(hubId, nameof(hubId));

            var result = await _restClient.BuildRequest()
                                          .GET
                                          .AddPath("hubs")
                                          .AddPath(hubId)
                                          .AddPath("projects")
                                          .GetJsonApi(_jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }
        
        /// <summary>
        /// GET on hubs/{hubId}/projects/{projectId}; both ids must be non-blank.
        /// </summary>
        public async Task<JsonApiResponse> GetA360HubProject(string hubId, string projectId, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNullOrWhitespace(hubId, nameof(hubId));
            Check.IsNotNullOrWhitespace(projectId, nameof(projectId));

            var result = await _restClient.BuildRequest()
                                          .GET
                                          .AddPath("hubs")
                                          .AddPath(hubId)
                                          .AddPath("projects")
                                          .AddPath(projectId)
                                          .GetJsonApi(_jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// GET on projects/{id}, using the hub-side project id as the path segment.
        /// </summary>
        public async Task<JsonApiResponse> GetProjectFromA360ProjectId(string a360ProjectId, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNullOrWhitespace(a360ProjectId, nameof(a360ProjectId));

            var result = await _restClient.BuildRequest()
                                          .GET
                                          .AddPath("projects")
                                          .AddPath(a360ProjectId)
                                          .GetJsonApi(_jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Serializes the request into one JSON:API resource and POSTs it to
        /// projects/host/{hostProjectId}.
        /// </summary>
        public async Task<JsonApiResponse> CreateProject(CreateProjectRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsNotNullOrWhitespace(request.ProjectName, nameof(request.ProjectName));

            // NullValueHandling.Ignore leaves unset request properties out of the resource instead
            // of sending them as nulls; the same pattern is used by every write below.
            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            // The server receives a document whose resources list holds exactly this one resource.
            var jsonApiDocument = new ApiDocument() { Resources = new List<ApiResource>() { jsonApiResource } };

            var result = await _restClient.BuildRequest()
                                          .POST
                                          .AddPath("projects")
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }
        #endregion

        #region Items

        /// <summary>
        /// GET on projects/{plantId}/host/{hostId}.
        /// </summary>
        public async Task<JsonApiResponse> GetProject(GetProjectDetailsRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            // The plant project id must begin with "plant." in any letter case, for example
            // "Plant.123" passes and "123" fails; every plant-scoped method below applies the same
            // rule.
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));

            var result = await _restClient.BuildRequest()
                                          .GET
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .GetJsonApi(_jsonSerializerSettings)
                                          .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Sends DELETE with the serialized request as a JSON:API body, on the same path GetProject
        /// reads.
        /// </summary>
        public async Task<JsonApiResponse> DeleteProject(DeleteProjectRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var jsonApiDocument = new ApiDocument() { Resources = new List<ApiResource>() { jsonApiResource } };

            var result = await _restClient.BuildRequest()
                                          .DELETE
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Deletes stored objects concurrently with at most 20 deletes in flight; this limit is
        /// local to the call and separate from the upload semaphore. Returns true once all finish;
        /// any failed delete makes the awaited WhenAll throw.
        /// </summary>
        public async Task<bool> DeleteFiles(ICollection<DeleteFileRequest> requests, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(requests, nameof(requests));
            Check.IsPositive(requests.Count, nameof(requests));

            // A new semaphore per call, so two concurrent DeleteFiles calls can together run up to
            // 40 deletes.
            SemaphoreSlim throttle = new SemaphoreSlim(20);

            var tasks = new List<Task>();

            foreach (var request in requests)
            {
                // Each request is checked just before its delete starts, so an invalid entry
                // throws after earlier deletes are already running.
                Check.IsNotNullOrWhitespace(request.BucketKey, nameof(request.BucketKey));
                Check.IsNotNullOrWhitespace(request.AcmNamespace, nameof(request.AcmNamespace));
                Check.IsNotNullOrWhitespace(request.ObjectKey, nameof(request.ObjectKey));

                var deleteRequest = new DeleteObjectRequest() {
                    AcmSession = new AcmSession() {
                        CheckGroups = true,
                        Namespace = request.AcmNamespace
                    },
                    BucketKey = request.BucketKey,
                    ObjectKey = request.ObjectKey
                };

                var task = DoDelete(deleteRequest, throttle, ctx);

                tasks.Add(task);
            }

            await Task.WhenAll(tasks).ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Waits for a slot, calls the storage delete and always releases the slot in finally; the
        /// storage call's result is discarded and the method returns true whenever no exception
        /// occurs.
        /// </summary>
        async Task<bool> DoDelete(DeleteObjectRequest request, SemaphoreSlim throttle, CancellationToken ctx)
        {
            await throttle.WaitAsync(ctx).ConfigureAwait(false);
            try
            {
                await _storageServiceClient.DeleteObject(request, ctx).ConfigureAwait(false);
            }
            finally
            {
                throttle.Release();
            }

            return true;
        }


        /// <summary>
        /// PATCH on projects/{plantId}/host/{hostId} with a body listing the file URNs; at least
        /// one URN is required and none may be blank.
        /// </summary>
        public async Task<JsonApiResponse> NotifyProjectContentsAvailable(NotifyProjectContentsAvailableRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.FileUrns.Count, nameof(request.FileUrns.Count));
            request.FileUrns.ToList().ForEach(x => Check.IsNotNullOrWhitespace(x, nameof(x)));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .PATCH
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// PATCH on the same path as NotifyProjectContentsAvailable, differing only in the request
        /// type serialized into the body; every file needs a name, a storage URN and a parent
        /// folder URN.
        /// </summary>
        public async Task<JsonApiResponse> CreateProjectItems(CreateProjectItemsRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.Files.Count, nameof(request.Files.Count));
            request.Files.ToList().ForEach(x =>
            {
                Check.IsNotNullOrWhitespace(x.FileName, nameof(x.FileName));
                Check.IsNotNullOrWhitespace(x.StorageUrn, nameof(x.StorageUrn));
                Check.IsNotNullOrWhitespace(x.ParentFolderUrn, nameof(x.ParentFolderUrn));
            });

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .PATCH
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// PATCH on .../checkout; at least one non-blank file URN is required.
        /// </summary>
        public async Task<JsonApiResponse> CheckOutProjectItems(CheckOutProjectItemsRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.FileUrns.Count, nameof(request.FileUrns));
            request.FileUrns.ToList().ForEach(x => Check.IsNotNullOrWhitespace(x, nameof(x)));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .PATCH
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("checkout")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// PATCH on .../checkin; each file entry must be non-null before its URN is checked, since
        /// the second pass reads FileUrn.
        /// </summary>
        public async Task<JsonApiResponse> CheckInProjectItems(CheckInProjectItemsRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.Files.Count, nameof(request.Files));
            // Null entries are rejected in a separate pass first, so the next pass never
            // dereferences a null entry.
            request.Files.ForEach(x => Check.IsNotNull(x, nameof(x)));
            request.Files.ForEach(x => Check.IsNotNullOrWhitespace(x.FileUrn, nameof(x.FileUrn)));
            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .PATCH
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("checkin")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// PUT on .../folders; each folder entry needs a parent folder URN and a name.
        /// </summary>
        public async Task<JsonApiResponse> AddNewFolders(AddNewFoldersRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.Folders.Count, nameof(request.Folders.Count));
            request.Folders.ForEach(x => Check.IsNotNull(x, nameof(x)));
            request.Folders.ForEach(x => Check.IsNotNullOrWhitespace(x.ParentFolderUrn, nameof(x.ParentFolderUrn)));
            request.Folders.ForEach(x => Check.IsNotNullOrWhitespace(x.FolderName, nameof(x.FolderName)));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .PUT
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("folders")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }


        /// <summary>
        /// PUT on .../files; a file size of zero is accepted, only negative sizes are rejected.
        /// </summary>
        public async Task<JsonApiResponse> AddNewFiles(AddNewFilesRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.Files.Count, nameof(request.Files.Count));
            request.Files.ForEach(x => Check.IsNotNull(x, nameof(x)));
            request.Files.ForEach(x => Check.IsNotNullOrWhitespace(x.FileName, nameof(x.FileName)));
            request.Files.ForEach(x => Check.IsPositiveOrZero(x.FileSize, nameof(x.FileSize)));
            request.Files.ForEach(x => Check.IsNotNullOrWhitespace(x.ParentFolderUrn, nameof(x.ParentFolderUrn)));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .PUT
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("files")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// PUT on the same .../files path as AddNewFiles, but with no file size check.
        /// </summary>
        public async Task<JsonApiResponse> CreateFileStorage(CreateFileStorageRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.Files.Count, nameof(request.Files.Count));
            request.Files.ForEach(x => Check.IsNotNull(x, nameof(x)));
            request.Files.ForEach(x => Check.IsNotNullOrWhitespace(x.FileName, nameof(x.FileName)));
            request.Files.ForEach(x => Check.IsNotNullOrWhitespace(x.ParentFolderUrn, nameof(x.ParentFolderUrn)));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .PUT
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("files")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// PATCH on .../files, where the PUT calls above create file entries; each file needs a
        /// name, a storage URN and a parent folder URN.
        /// </summary>
        public async Task<JsonApiResponse> CreateItemsOrVersions(CreateItemVersionRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.Files.Count, nameof(request.Files.Count));
            request.Files.ToList().ForEach(x =>
            {
                Check.IsNotNullOrWhitespace(x.FileName, nameof(x.FileName));
                Check.IsNotNullOrWhitespace(x.StorageUrn, nameof(x.StorageUrn));
                Check.IsNotNullOrWhitespace(x.ParentFolderUrn, nameof(x.ParentFolderUrn));
            });

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .PATCH
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("files")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// DELETE on .../files with a body listing the URNs to remove; at least one non-blank URN
        /// is required.
        /// </summary>
        public async Task<JsonApiResponse> DeleteFileReferences(DeleteFileReferencesRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsPositive(request.FileUrns.Count, nameof(request.FileUrns));
            request.FileUrns.ToList().ForEach(x => Check.IsNotNullOrWhitespace(x, nameof(x)));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .DELETE
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("files")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// POST on .../renameFile; the new name and the new title must both be non-blank.
        /// </summary>
        public async Task<JsonApiResponse> RenameFile(RenameFileRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsNotNullOrWhitespace(request.FileUrn, nameof(request.FileUrn));
            Check.IsNotNullOrWhitespace(request.NewName, nameof(request.NewName));
            Check.IsNotNullOrWhitespace(request.NewTitle, nameof(request.NewTitle));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .POST
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("renameFile")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// POST on .../moveFile with the file URN and target folder URN in the body.
        /// </summary>
        public async Task<JsonApiResponse> MoveFile(MoveFileRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsNotNullOrWhitespace(request.FileUrn, nameof(request.FileUrn));
            Check.IsNotNullOrWhitespace(request.TargetFolderUrn, nameof(request.TargetFolderUrn));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .POST
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("moveFile")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// POST on .../renameFolder; the folder URN, new name and new title must be non-blank.
        /// </summary>
        public async Task<JsonApiResponse> RenameFolder(RenameFolderRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsNotNullOrWhitespace(request.FolderUrn, nameof(request.FolderUrn));
            Check.IsNotNullOrWhitespace(request.NewName, nameof(request.NewName));
            Check.IsNotNullOrWhitespace(request.NewTitle, nameof(request.NewTitle));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .POST
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("renameFolder")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// POST on .../moveFolder with the folder URN and target folder URN in the body.
        /// </summary>
        public async Task<JsonApiResponse> MoveFolder(MoveFolderRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsNotNullOrWhitespace(request.FolderUrn, nameof(request.FolderUrn));
            Check.IsNotNullOrWhitespace(request.TargetFolderUrn, nameof(request.TargetFolderUrn));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .POST
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("moveFolder")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// DELETE on .../folders; only a non-empty URN list is required here, and the individual
        /// entries are not validated.
        /// </summary>
        public async Task<JsonApiResponse> DeleteFolders(DeleteFoldersRequest request, CancellationToken ctx = default(CancellationToken))
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.PlantProjectId, nameof(request.PlantProjectId));
            Check.IsTrue(request.PlantProjectId.StartsWith("plant.", StringComparison.OrdinalIgnoreCase), nameof(request.PlantProjectId));
            Check.IsNotNullOrWhitespace(request.HostProjectId, nameof(request.HostProjectId));
            Check.IsTrue(request.FolderUrns.Count > 0, nameof(request.FolderUrns));

            var jsonApiResource = JsonApiConvert.Serialize(request, new Newtonsoft.Json.JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

            var resources = new List<ApiResource>() { jsonApiResource };
            var jsonApiDocument = new ApiDocument() { Resources = resources };

            var result = await _restClient.BuildRequest()
                                          .DELETE
                                          .AddPath("projects")
                                          .AddPath(request.PlantProjectId)
                                          .AddPath("host")
                                          .AddPath(request.HostProjectId)
                                          .AddPath("folders")
                                          .SendAsJsonApi(jsonApiDocument, _jsonSerializerSettings)
                                          .ConfigureAwait(false);
            return result;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Uploads one chunk through the retrier while holding a slot of the shared semaphore, then
        /// reports that chunk's progress whether it succeeded or failed. The progress record is
        /// built before waiting for a slot, so it exists even if the wait is cancelled.
        /// </summary>
        private async Task DoUpload(UploadRequest request, Func<Stream> partialStream, ContentRangeHeaderValue headerValue, string sessionId, string filename, int index, int numChunks, IProgress<ProgressInfo> progress, CancellationToken ctx)
        {
            // Range ends are inclusive, so the byte count is To − From + 1; for From 5,242,880 and
            // To 10,485,759 that is 5,242,880.
            var bytesUploaded = headerValue.To.Value - headerValue.From.Value + 1;
            // Records the chunk index, the total file length from the header, this chunk's size,
            // the chunk count and the byte range.
            ProgressInfo info = new ProgressInfo((uint)index, filename, headerValue.Length.Value, bytesUploaded, numChunks, headerValue.From.Value, headerValue.To.Value);
            await _uploadThrottle.WaitAsync(ctx).ConfigureAwait(false);

            try
            {
                // The stream factory is passed rather than a stream, and each call of it rewinds
                // to the chunk start, so a repeated call resends the same bytes.
                await _retrier.Retry(
                    ct => _storageServiceClient.ResumableUpload(request, partialStream, headerValue, sessionId, ct),
                    info, ctx)
                .ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Flags the chunk as failed before rethrowing, so the final progress report shows
                // the error and the batch's WhenAll throws.
                info.HasErrors = true;
                throw;
            }
            finally
            {
                if (progress != null)
                {
                    info.EndTime = DateTime.UtcNow;
                    progress.Report(info);
                }

                _uploadThrottle.Release();
            }
        }

        /// <summary>
        /// Ceiling division of length by chunk size; example with 5,242,880-byte chunks: 12,582,912
        /// bytes gives 12,582,911 / 5,242,880 = 2, plus 1 = 3 chunks, and exactly 10,485,760 bytes
        /// gives 1 + 1 = 2.
        /// </summary>
        int GetAmountOfUploadsScheduled(long contentLength)
        {
            return (int)((contentLength - 1) / (long)ContentRangeDividerInBytes + 1);
        }

        /// <summary>
        /// Returns a factory instead of a stream so that each caller gets a view positioned at the
        /// start of the chunk.
        /// </summary>
        static Func<Stream> GetPartialStream(Stream fullStream, long fullStreamPosition, long length)
        {
            return () =>
            {
                // Resets the shared buffer's position on every call, so each new view begins at
                // the given offset regardless of what an earlier read consumed.
                fullStream.Position = fullStreamPosition;
                return new PartialStream(fullStream, length);
            };
        }
        #endregion

    }
}
