// Stand-in for the maker's Autodesk.JsonApi.Serialization library: turns objects into JSON:API resources
// and writes and reads a JSON:API document as {"data": [...]}.
namespace Autodesk.JsonApi.Serialization
{
    using System;
    using System.Collections.Generic;
    using Autodesk.JsonApi.Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Converts objects to JSON:API resources.
    /// </summary>
    public static class JsonApiConvert
    {
        /// <summary>
        /// Makes a resource whose type is the object's type name and whose attributes are its properties.
        /// </summary>
        public static ApiResource Serialize(object value, JsonSerializerSettings settings)
        {
            return new ApiResource
            {
                Type = value.GetType().Name,
                Attributes = JObject.FromObject(value, JsonSerializer.Create(settings)),
            };
        }
    }

    /// <summary>
    /// Writes and reads an <see cref="ApiDocument"/> as {"data": [...]}.
    /// </summary>
    public class DocumentJsonConverter : JsonConverter
    {
        /// <inheritdoc/>
        public override bool CanConvert(Type objectType) => objectType == typeof(ApiDocument);

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("data");
            serializer.Serialize(writer, ((ApiDocument)value).Resources);
            writer.WriteEndObject();
        }

        /// <inheritdoc/>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var data = JObject.Load(reader)["data"];
            return new ApiDocument { Resources = data?.ToObject<List<ApiResource>>(serializer) };
        }
    }
}
