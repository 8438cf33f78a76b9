namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to add new folders to a project.
    /// </summary>
    public class AddNewFoldersRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the folders.
        /// </summary>
        public List<ProjectFolderItem> Folders { get; set; }
    }
}
