namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to delete a project.
    /// </summary>
    public class DeleteProjectRequest : PlantProjectRequest
    {
    }
}
