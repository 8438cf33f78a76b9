namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// One folder of a request to add folders.
    /// </summary>
    public class ProjectFolderItem
    {
        /// <summary>
        /// Gets or sets the URN of the folder that holds the folder.
        /// </summary>
        public string ParentFolderUrn { get; set; }

        /// <summary>
        /// Gets or sets the name of the folder.
        /// </summary>
        public string FolderName { get; set; }
    }
}
