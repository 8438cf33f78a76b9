namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to add new files to a project.
    /// </summary>
    public class AddNewFilesRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        public List<ProjectFileItem> Files { get; set; }
    }
}
