namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// One file of a request about project files.
    /// </summary>
    public class ProjectFileItem
    {
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the size of the file in bytes.
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// Gets or sets the URN of the stored object of the file.
        /// </summary>
        public string StorageUrn { get; set; }

        /// <summary>
        /// Gets or sets the URN of the folder that holds the file.
        /// </summary>
        public string ParentFolderUrn { get; set; }

        /// <summary>
        /// Gets or sets the URN of the file.
        /// </summary>
        public string FileUrn { get; set; }
    }
}
