namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to check in project files.
    /// </summary>
    public class CheckInProjectItemsRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        public List<ProjectFileItem> Files { get; set; }
    }
}
