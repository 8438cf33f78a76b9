namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// The base of the requests about one Plant project of a host project.
    /// </summary>
    public class PlantProjectRequest
    {
        /// <summary>
        /// Gets or sets the Plant project id; it starts with "plant.".
        /// </summary>
        public string PlantProjectId { get; set; }

        /// <summary>
        /// Gets or sets the id of the host (A360) project.
        /// </summary>
        public string HostProjectId { get; set; }
    }
}
