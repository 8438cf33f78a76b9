namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to create a Plant project for a host project.
    /// </summary>
    public class CreateProjectRequest
    {
        /// <summary>
        /// Gets or sets the id of the host (A360) project.
        /// </summary>
        public string HostProjectId { get; set; }

        /// <summary>
        /// Gets or sets the name of the new project.
        /// </summary>
        public string ProjectName { get; set; }
    }
}
