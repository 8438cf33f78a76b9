namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request for the details of a project.
    /// </summary>
    public class GetProjectDetailsRequest : PlantProjectRequest
    {
    }
}
