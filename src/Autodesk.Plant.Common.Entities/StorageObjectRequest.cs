namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// The base of the requests about one stored object.
    /// </summary>
    public class StorageObjectRequest
    {
        /// <summary>
        /// Gets or sets the key of the bucket.
        /// </summary>
        public string BucketKey { get; set; }

        /// <summary>
        /// Gets or sets the key of the object.
        /// </summary>
        public string ObjectKey { get; set; }

        /// <summary>
        /// Gets or sets the access control namespace of the object.
        /// </summary>
        public string AcmNamespace { get; set; }
    }
}
