namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to move a project file.
    /// </summary>
    public class MoveFileRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the URN of the file.
        /// </summary>
        public string FileUrn { get; set; }

        /// <summary>
        /// Gets or sets the URN of the folder to move it to.
        /// </summary>
        public string TargetFolderUrn { get; set; }
    }
}
