namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to delete project folders.
    /// </summary>
    public class DeleteFoldersRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the URNs of the folders.
        /// </summary>
        public List<string> FolderUrns { get; set; }
    }
}
