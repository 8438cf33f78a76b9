namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to upload a file as a stored object.
    /// </summary>
    public class UploadFileRequest : StorageObjectRequest
    {
        /// <summary>
        /// Gets or sets the path of the file to upload.
        /// </summary>
        public string FileName { get; set; }
    }
}
