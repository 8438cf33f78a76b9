namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to create the storage of new project files.
    /// </summary>
    public class CreateFileStorageRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        public List<ProjectFileItem> Files { get; set; }
    }
}
