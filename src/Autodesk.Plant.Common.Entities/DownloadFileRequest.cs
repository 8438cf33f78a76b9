namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to download a stored object to a file.
    /// </summary>
    public class DownloadFileRequest : StorageObjectRequest
    {
        /// <summary>
        /// Gets or sets the path of the file to write.
        /// </summary>
        public string FileName { get; set; }
    }
}
