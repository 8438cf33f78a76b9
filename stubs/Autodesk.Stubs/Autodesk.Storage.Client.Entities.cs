// Stand-in for the maker's Autodesk.Storage.Client.Entities library: the requests and answers of the
// object storage client.
namespace Autodesk.Storage.Client.Entities
{
    using System;
    using System.IO;
    using System.Net.Http.Headers;

    /// <summary>
    /// The access control session under which an object is read or written.
    /// </summary>
    public class AcmSession
    {
        /// <summary>
        /// Gets or sets a value indicating whether the groups of the caller are checked.
        /// </summary>
        public bool CheckGroups { get; set; }

        /// <summary>
        /// Gets or sets the access control namespace.
        /// </summary>
        public string Namespace { get; set; }
    }

    /// <summary>
    /// Names one object of a bucket.
    /// </summary>
    public class ObjectRequest
    {
        /// <summary>
        /// Gets or sets the access control session.
        /// </summary>
        public AcmSession AcmSession { get; set; }

        /// <summary>
        /// Gets or sets the key of the bucket.
        /// </summary>
        public string BucketKey { get; set; }

        /// <summary>
        /// Gets or sets the key of the object.
        /// </summary>
        public string ObjectKey { get; set; }
    }

    /// <summary>
    /// A request to store an object.
    /// </summary>
    public class UploadRequest : ObjectRequest
    {
        /// <summary>
        /// Gets or sets the content disposition sent with the object.
        /// </summary>
        public ContentDispositionHeaderValue ContentDisposition { get; set; }

        /// <summary>
        /// Gets or sets the function that opens the whole content.
        /// </summary>
        public Func<Stream> ContentStreamMarshaller { get; set; }

        /// <summary>
        /// Gets or sets the media type of the content.
        /// </summary>
        public MediaTypeHeaderValue ContentType { get; set; }

        /// <summary>
        /// Gets or sets the length of the whole content.
        /// </summary>
        public long ContentLength { get; set; }
    }

    /// <summary>
    /// A request to read an object.
    /// </summary>
    public class DownloadRequest : ObjectRequest
    {
    }

    /// <summary>
    /// A request to delete an object.
    /// </summary>
    public class DeleteObjectRequest : ObjectRequest
    {
    }

    /// <summary>
    /// The answer to a download: the object's bytes.
    /// </summary>
    public class DownloadResponse
    {
        /// <summary>
        /// Gets or sets the body of the object.
        /// </summary>
        public Stream Body { get; set; }
    }
}
