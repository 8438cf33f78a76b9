namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to rename a project file.
    /// </summary>
    public class RenameFileRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the URN of the file.
        /// </summary>
        public string FileUrn { get; set; }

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
