using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Storage.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;

namespace Autodesk.Plant.Projects.Client
{
  public static class IServiceCollectionExtensions
  {
    //
    // Summary:
    //     Adds Autodesk.Http.Fluent.IRestClientFactory, Autodesk.Plant.Projects.Client.IPlantProjectsClientFactory
    //     and Autodesk.Plant.Projects.Client.IPlantProjectsClient to the services
    //     container.
    //
    // Parameters:
    //   serviceCollection:
    //     An instance of Microsoft.Extensions.DependencyInjection.IServiceCollection. Cannot
    //     be null.
    //
    //   restConfiguration:
    //     An options object that provides configuration information for creating RestClient
    //     instances. Cannot be null.
    //
    //   ossRestClientOptions:
    //     An options object that provides configuration information for creating StorageRestClient
    //     instances. Cannot be null.
    public static void AddPlantProjectsClient(this IServiceCollection serviceCollection, RestClientOptions restConfiguration, RestClientOptions ossRestClientOptions)
    {
      serviceCollection.AddFluentRestClient();
      // Any factory registered before this call is kept, so callers can substitute their own
      // implementation.
      serviceCollection.TryAddTransient<IStorageServiceClientFactory, StorageServiceClientFactory>();
      serviceCollection.TryAddTransient<IPlantProjectsClientFactory, PlantProjectsClientFactory>();
      // Built once, on first resolution, from the options captured here. Because TryAdd skips
      // types already registered, a second call with different options leaves the first client in
      // place.
      serviceCollection.TryAddSingleton(typeof(IPlantProjectsClient), (IServiceProvider x) => x.GetService<IPlantProjectsClientFactory>().Create(restConfiguration, ossRestClientOptions));
    }
  }
}
