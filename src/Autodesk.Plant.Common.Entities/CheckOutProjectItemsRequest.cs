namespace Autodesk.Plant.Common.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// A request to check out project files.
    /// </summary>
    public class CheckOutProjectItemsRequest : PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the URNs of the files.
        /// </summary>
        public List<string> FileUrns { get; set; }
    }
}
