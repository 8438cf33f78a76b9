namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to delete the references of project files.
    /// </summary>
    public class DeleteFileReferencesRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the URNs of the files.
        /// </summary>
        public List<string> FileUrns { get; set; }
    }
}
