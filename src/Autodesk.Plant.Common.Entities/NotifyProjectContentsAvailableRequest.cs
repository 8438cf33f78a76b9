namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to notify a project that the contents of files are available.
    /// </summary>
    public class NotifyProjectContentsAvailableRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the URNs of the files.
        /// </summary>
        public List<string> FileUrns { get; set; }
    }
}
