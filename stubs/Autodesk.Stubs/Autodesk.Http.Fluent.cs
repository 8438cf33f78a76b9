// Stand-in for the maker's Autodesk.Http.Fluent library: a fluent REST client that sends real HTTP requests
// through HttpClient to the base address of its RestClientOptions.
namespace Autodesk.Http.Fluent
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Autodesk.Http.OAuth;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.DependencyInjection.Extensions;

    /// <summary>
    /// A client of one REST service.
    /// </summary>
    public interface IFluentRestServiceClient : IDisposable
    {
        /// <summary>
        /// Starts a new request to the service.
        /// </summary>
        FluentRestRequest BuildRequest();
    }

    /// <summary>
    /// Creates <see cref="IFluentRestServiceClient"/> instances.
    /// </summary>
    public interface IFluentRestServiceClientFactory
    {
        /// <summary>
        /// Creates a client of the service that the options name.
        /// </summary>
        IFluentRestServiceClient Create(RestClientOptions options);
    }

    /// <summary>
    /// The default <see cref="IFluentRestServiceClientFactory"/>.
    /// </summary>
    public class FluentRestServiceClientFactory : IFluentRestServiceClientFactory
    {
        /// <inheritdoc/>
        public IFluentRestServiceClient Create(RestClientOptions options) => new FluentRestServiceClient(options);
    }

    /// <summary>
    /// A <see cref="IFluentRestServiceClient"/> over <see cref="HttpClient"/>.
    /// </summary>
    public class FluentRestServiceClient : IFluentRestServiceClient
    {
        private readonly HttpClient httpClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="FluentRestServiceClient"/> class.
        /// </summary>
        public FluentRestServiceClient(RestClientOptions options)
        {
            this.httpClient = new HttpClient { BaseAddress = options.BaseAddress };
        }

        /// <inheritdoc/>
        public FluentRestRequest BuildRequest() => new FluentRestRequest(this.httpClient);

        /// <inheritdoc/>
        public void Dispose() => this.httpClient.Dispose();
    }

    /// <summary>
    /// A request being built: its method and its path below the base address.
    /// </summary>
    public class FluentRestRequest
    {
        private readonly HttpClient httpClient;
        private readonly List<string> segments = new List<string>();
        private HttpMethod method = HttpMethod.Get;

        /// <summary>
        /// Initializes a new instance of the <see cref="FluentRestRequest"/> class.
        /// </summary>
        public FluentRestRequest(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Gets this request as a GET.
        /// </summary>
        public FluentRestRequest GET => this.WithMethod(HttpMethod.Get);

        /// <summary>
        /// Gets this request as a POST.
        /// </summary>
        public FluentRestRequest POST => this.WithMethod(HttpMethod.Post);

        /// <summary>
        /// Gets this request as a PUT.
        /// </summary>
        public FluentRestRequest PUT => this.WithMethod(HttpMethod.Put);

        /// <summary>
        /// Gets this request as a PATCH.
        /// </summary>
        public FluentRestRequest PATCH => this.WithMethod(new HttpMethod("PATCH"));

        /// <summary>
        /// Gets this request as a DELETE.
        /// </summary>
        public FluentRestRequest DELETE => this.WithMethod(HttpMethod.Delete);

        /// <summary>
        /// Appends one segment to the path; it is escaped.
        /// </summary>
        public FluentRestRequest AddPath(string segment)
        {
            this.segments.Add(Uri.EscapeDataString(segment));
            return this;
        }

        /// <summary>
        /// Sends the request with the given body, if any.
        /// </summary>
        public Task<HttpResponseMessage> SendAsync(HttpContent content)
        {
            var message = new HttpRequestMessage(this.method, string.Join("/", this.segments)) { Content = content };
            return this.httpClient.SendAsync(message);
        }

        private FluentRestRequest WithMethod(HttpMethod value)
        {
            this.method = value;
            return this;
        }
    }

    /// <summary>
    /// Registers the fluent REST client in a service container.
    /// </summary>
    public static class FluentServiceCollectionExtensions
    {
        /// <summary>
        /// Adds the fluent REST client factory, the request signer factory and the serialization settings.
        /// </summary>
        public static IServiceCollection AddFluentRestClient(this IServiceCollection services)
        {
            services.TryAddTransient<IFluentRestServiceClientFactory, FluentRestServiceClientFactory>();
            services.TryAddTransient<IOAuth2RequestSignerFactory, OAuth2RequestSignerFactory>();
            services.TryAddTransient<ISerializationSettingsProvider, SerializationSettingsProvider>();
            return services;
        }
    }
}
