namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to create project items for stored files.
    /// </summary>
    public class CreateProjectItemsRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        public List<ProjectFileItem> Files { get; set; }
    }
}
