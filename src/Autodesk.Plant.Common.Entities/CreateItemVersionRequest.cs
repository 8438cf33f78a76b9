namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to create items or versions for stored files.
    /// </summary>
    public class CreateItemVersionRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        public List<ProjectFileItem> Files { get; set; }
    }
}
