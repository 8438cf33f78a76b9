namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to rename a project folder.
    /// </summary>
    public class RenameFolderRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the URN of the folder.
        /// </summary>
        public string FolderUrn { get; set; }

        /// <summary>
        /// Gets or sets the new name.
        /// </summary>
        public string NewName { get; set; }

        /// <summary>
        /// Gets or sets the new title.
        /// </summary>
        public string NewTitle { get; set; }
    }
}
