namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to move a project folder.
    /// </summary>
    public class MoveFolderRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the URN of the folder.
        /// </summary>
        public string FolderUrn { get; set; }

        /// <summary>
        /// Gets or sets the URN of the folder to move it to.
        /// </summary>
        public string TargetFolderUrn { get; set; }
    }
}
