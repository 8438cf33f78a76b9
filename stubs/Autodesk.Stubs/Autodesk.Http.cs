// Stand-in for the maker's Autodesk.Http library: the options, settings and exception that the client uses.
namespace Autodesk.Http
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// The casing of the property names in JSON.
    /// </summary>
    public enum JsonPropertyNameCase
    {
        /// <summary>
        /// camelCase names.
        /// </summary>
        CamelCase,
    }

    /// <summary>
    /// The configuration of a REST client: the address of the service.
    /// </summary>
    public class RestClientOptions
    {
        /// <summary>
        /// Gets or sets the base address of the service.
        /// </summary>
        public Uri BaseAddress { get; set; }
    }

    /// <summary>
    /// Creates the JSON serializer settings used by the REST clients.
    /// </summary>
    public interface ISerializationSettingsProvider
    {
        /// <summary>
        /// Creates new settings that name properties in the given case.
        /// </summary>
        JsonSerializerSettings CreateJsonSerializerSettings(JsonPropertyNameCase nameCase);
    }

    /// <summary>
    /// The default <see cref="ISerializationSettingsProvider"/>.
    /// </summary>
    public class SerializationSettingsProvider : ISerializationSettingsProvider
    {
        /// <inheritdoc/>
        public JsonSerializerSettings CreateJsonSerializerSettings(JsonPropertyNameCase nameCase)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            if (nameCase == JsonPropertyNameCase.CamelCase)
            {
                settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            }

            return settings;
        }
    }

    /// <summary>
    /// Thrown when a service answers with an unsuccessful status.
    /// </summary>
    public class HttpResponseException : Exception
    {
    }
}
