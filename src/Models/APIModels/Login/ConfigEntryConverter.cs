using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorvoNex.Models.APIModels.Login
{
    /// <summary>
    /// A product config entry comes as a list of product statuses or as a plain string. A string
    /// target gets the text (or the JSON of a list); a list target gets the list, or null for text.
    /// </summary>
    public class ConfigEntryConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => true;

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (t == typeof(string))
                return token.Type == JTokenType.String || token.Type == JTokenType.Null ? (string)token : token.ToString(Formatting.None);
            return token.Type == JTokenType.Array ? token.ToObject(t, serializer) : null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
