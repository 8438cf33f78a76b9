// Stand-in for the maker's Autodesk.Http.JsonApi library: sends and reads JSON:API documents through the
// fluent REST client.
namespace Autodesk.Http.JsonApi
{
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Autodesk.Http.Fluent;
    using Autodesk.JsonApi.Model;
    using Newtonsoft.Json;

    /// <summary>
    /// The answer of a JSON:API service.
    /// </summary>
    public class JsonApiResponse
    {
        /// <summary>
        /// Gets or sets the HTTP status of the answer.
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the document that came back, or null when the answer has no body.
        /// </summary>
        public ApiDocument Document { get; set; }
    }

    /// <summary>
    /// Sends fluent requests as JSON:API.
    /// </summary>
    public static class FluentRestRequestJsonApiExtensions
    {
        /// <summary>
        /// Sends the request without a body and reads the document that comes back.
        /// </summary>
        public static Task<JsonApiResponse> GetJsonApi(this FluentRestRequest request, JsonSerializerSettings settings)
        {
            return Read(request.SendAsync(null), settings);
        }

        /// <summary>
        /// Sends the document as the body of the request and reads the document that comes back.
        /// </summary>
        public static Task<JsonApiResponse> SendAsJsonApi(this FluentRestRequest request, ApiDocument document, JsonSerializerSettings settings)
        {
            var body = JsonConvert.SerializeObject(document, settings);
            return Read(request.SendAsync(new StringContent(body, Encoding.UTF8, "application/vnd.api+json")), settings);
        }

        private static async Task<JsonApiResponse> Read(Task<HttpResponseMessage> sending, JsonSerializerSettings settings)
        {
            using (var response = await sending.ConfigureAwait(false))
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return new JsonApiResponse
                {
                    StatusCode = response.StatusCode,
                    Document = string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<ApiDocument>(body, settings),
                };
            }
        }
    }
}
