namespace Autodesk.Plant.Projects.Client
{
    using System.Diagnostics.CodeAnalysis;
    using Autodesk.Http;
    using Autodesk.Http.Fluent;
    using Autodesk.Http.OAuth;
    using Autodesk.Storage.Client;

    /// <summary>
    /// This class allows the creation of dynamic connections to the Projects REST endpoints.
    /// </summary>
    public class PlantProjectsClientFactory : IPlantProjectsClientFactory
    {
        /// <summary>
        /// A new REST client is built from the given options on every Create call, so clients with
        /// different options do not share one.
        /// </summary>
        private readonly IFluentRestServiceClientFactory fluentRestServiceClientFactory;
        private readonly IOAuth2RequestSignerFactory oAuth2RequestSignerFactory;
        private readonly ISerializationSettingsProvider serializationSettingsProvider;
        /// <summary>
        /// The storage client is built from its own options, separate from the projects options.
        /// This lets storage calls go to an endpoint other than the projects one.
        /// </summary>
        private readonly IStorageServiceClientFactory storageServiceClientFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlantProjectsClientFactory"/> class.
        /// </summary>
        /// <param name="fluentRestServiceClientFactory">An instance of <see cref="IFluentRestServiceClientFactory"/>.</param>
        /// <param name="oAuth2RequestSignerFactory">An instance of <see cref="IOAuth2RequestSignerFactory"/>.</param>
        /// <param name="serializationSettingsProvider">An instance of  <see cref="ISerializationSettingsProvider"/>.</param>
        /// <param name="storageServiceClientFactory">An instance of <see cref="IStorageServiceClientFactory"/>.</param>
        [SuppressMessage("ReSharper", "SA1642", Justification = "We do not want to add comments for the construct parameters.")]
        public PlantProjectsClientFactory(
            IFluentRestServiceClientFactory fluentRestServiceClientFactory,
            IOAuth2RequestSignerFactory oAuth2RequestSignerFactory,
            ISerializationSettingsProvider serializationSettingsProvider,
            IStorageServiceClientFactory storageServiceClientFactory)
        {
            // The dependencies are only stored here. Nothing is created until Create is called.
            this.fluentRestServiceClientFactory = fluentRestServiceClientFactory;
            this.oAuth2RequestSignerFactory = oAuth2RequestSignerFactory;
            this.serializationSettingsProvider = serializationSettingsProvider;
            this.storageServiceClientFactory = storageServiceClientFactory;
        }

        /// <summary>
        /// Create an instance of <see cref="IPlantProjectsClient"/> by injecting the appropriate configured
        /// client.
        /// </summary>
        /// <param name="restClientOptions">A parameter object that inherits from <see cref="RestClientOptions"/>.</param>
        /// <param name="ossRestClientOptions">A parameter object that inherits from <see cref="RestClientOptions"/>.</param>
        /// <returns>The project client that is able to communicate to the REST endpoints of the project service.</returns>
        public IPlantProjectsClient Create(RestClientOptions restClientOptions, RestClientOptions ossRestClientOptions) => new PlantProjectsClient(
            this.fluentRestServiceClientFactory.Create(restClientOptions),
           this.serializationSettingsProvider,
            this.storageServiceClientFactory.Create(ossRestClientOptions
            ));
    }
}
