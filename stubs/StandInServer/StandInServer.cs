// Stand-in for the two services that the client talks to, in memory: a small working replacement of the
// object storage service (OSS), and a plain stand-in of the Plant projects REST service in which every
// other path holds at most one JSON:API document.
namespace StandInServer
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// What the stand-in holds: stored objects, open upload sessions, documents by path, and the requests seen.
    /// </summary>
    public class Store
    {
        /// <summary>
        /// Gets the stored objects by "bucketKey/objectKey".
        /// </summary>
        public ConcurrentDictionary<string, byte[]> Objects { get; } = new ConcurrentDictionary<string, byte[]>();

        /// <summary>
        /// Gets the open resumable upload sessions by session id.
        /// </summary>
        public ConcurrentDictionary<string, UploadSession> Sessions { get; } = new ConcurrentDictionary<string, UploadSession>();

        /// <summary>
        /// Gets the JSON:API documents by path.
        /// </summary>
        public ConcurrentDictionary<string, string> Documents { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Gets the requests seen, as "METHOD /path", in order.
        /// </summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();
    }

    /// <summary>
    /// An object being assembled from ranges.
    /// </summary>
    public class UploadSession
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadSession"/> class.
        /// </summary>
        public UploadSession(long total)
        {
            this.Bytes = new byte[total];
        }

        /// <summary>
        /// Gets the bytes of the object.
        /// </summary>
        public byte[] Bytes { get; }

        /// <summary>
        /// Gets the length of each range received, by its first byte.
        /// </summary>
        public Dictionary<long, long> Ranges { get; } = new Dictionary<long, long>();
    }

    /// <summary>
    /// Builds and runs the stand-in.
    /// </summary>
    public static class Server
    {
        /// <summary>
        /// Builds the stand-in; its address comes from the arguments, e.g. --urls http://127.0.0.1:5080.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSingleton<Store>();
            var app = builder.Build();
            var store = app.Services.GetRequiredService<Store>();
            app.Use((context, next) =>
            {
                store.Requests.Enqueue($"{context.Request.Method} {context.Request.Path}");
                return next(context);
            });

            const string ObjectPath = "/oss/v2/buckets/{bucketKey}/objects/{objectKey}";
            app.MapPut(ObjectPath, async (string bucketKey, string objectKey, HttpRequest request) =>
            {
                store.Objects[$"{bucketKey}/{objectKey}"] = await ReadBytes(request);
                return Results.Ok();
            });
            app.MapPut(ObjectPath + "/resumable", async (string bucketKey, string objectKey, HttpRequest request) =>
            {
                var range = ContentRangeHeaderValue.Parse(request.Headers.ContentRange.ToString());
                var sessionId = request.Headers["Session-Id"].ToString();
                var session = store.Sessions.GetOrAdd(sessionId, _ => new UploadSession(range.Length.Value));
                var body = await ReadBytes(request);
                lock (session)
                {
                    body.CopyTo(session.Bytes, range.From.Value);
                    session.Ranges[range.From.Value] = body.Length;
                    if (session.Ranges.Values.Sum() < session.Bytes.Length)
                    {
                        return Results.StatusCode(StatusCodes.Status202Accepted);
                    }
                }

                store.Sessions.TryRemove(sessionId, out _);
                store.Objects[$"{bucketKey}/{objectKey}"] = session.Bytes;
                return Results.Ok();
            });
            app.MapGet(ObjectPath, (string bucketKey, string objectKey) =>
                store.Objects.TryGetValue($"{bucketKey}/{objectKey}", out var bytes) ? Results.Bytes(bytes) : Results.NotFound());
            app.MapDelete(ObjectPath, (string bucketKey, string objectKey) =>
                store.Objects.TryRemove($"{bucketKey}/{objectKey}", out _) ? Results.Ok() : Results.NotFound());

            app.Map("{**path}", async context =>
            {
                var path = context.Request.Path.Value;
                var found = true;
                string document;
                if (HttpMethods.IsGet(context.Request.Method))
                {
                    found = store.Documents.TryGetValue(path, out document);
                }
                else if (HttpMethods.IsDelete(context.Request.Method))
                {
                    found = store.Documents.TryRemove(path, out document);
                }
                else
                {
                    document = store.Documents[path] = await new StreamReader(context.Request.Body).ReadToEndAsync();
                }

                if (!found)
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }

                context.Response.ContentType = "application/vnd.api+json";
                await context.Response.WriteAsync(document);
            });
            return app;
        }

        /// <summary>
        /// Runs the stand-in until it is stopped.
        /// </summary>
        public static void Main(string[] args) => Create(args).Run();

        private static async Task<byte[]> ReadBytes(HttpRequest request)
        {
            using (var buffer = new MemoryStream())
            {
                await request.Body.CopyToAsync(buffer);
                return buffer.ToArray();
            }
        }
    }
}
