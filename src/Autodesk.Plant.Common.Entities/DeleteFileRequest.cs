namespace Autodesk.Plant.Common.Entities
{
    /// <summary>
    /// A request to delete a stored object.
    /// </summary>
    public class DeleteFileRequest : StorageObjectRequest
    {
    }
}
