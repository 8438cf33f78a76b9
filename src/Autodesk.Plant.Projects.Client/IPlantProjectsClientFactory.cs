namespace Autodesk.Plant.Projects.Client
{
    using Autodesk.Http;

    /// <summary>
    /// Defines the interface that must be implemented to build an abstract <see cref="IPlantProjectsClient"/>
    /// client.
    /// </summary>
    public interface IPlantProjectsClientFactory
    {
        /// <summary>
        /// Creates a configured instance of the project services client.
        /// </summary> 
        /// <param name="options">A parameter object that inherits from <see cref="RestClientOptions"/>.</param>
        /// <param name="ossRestClientOptions">A parameter object that inherits from <see cref="RestClientOptions"/>.</param>
        /// <returns>The client that is able to communicate to the REST endpoints of the project services.</returns>
        IPlantProjectsClient Create(RestClientOptions options, RestClientOptions ossRestClientOptions);
    }
}
