// Stand-in for the maker's Autodesk.JsonApi.Model library: a JSON:API document and its resources.
namespace Autodesk.JsonApi.Model
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A JSON:API document.
    /// </summary>
    public class ApiDocument
    {
        /// <summary>
        /// Gets or sets the resources of the document's data.
        /// </summary>
        public IList<ApiResource> Resources { get; set; }
    }

    /// <summary>
    /// A JSON:API resource: its type and its attributes.
    /// </summary>
    public class ApiResource
    {
        /// <summary>
        /// Gets or sets the type of the resource.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the attributes of the resource.
        /// </summary>
        [JsonProperty("attributes")]
        public JObject Attributes { get; set; }
    }
}
