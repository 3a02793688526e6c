/*
 * Reads and writes ReturnFareUnion with Newtonsoft.Json, choosing the union member from the JSON
 * token. A string or date token fills String, an array fills ReturnFareElementArray, and null
 * gives an empty union. Singleton is the shared instance to register with a serializer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Flight
{
    /// <summary>
    /// The return fare comes either as a list of fares or as a string.
    /// </summary>
    internal class ReturnFareUnionConverter : JsonConverter
    {
        public static readonly ReturnFareUnionConverter Singleton = new ReturnFareUnionConverter();

        /// <summary>
        /// The converter also matches the nullable form of the type, so nullable members use it
        /// too.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(ReturnFareUnion) || t == typeof(ReturnFareUnion?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    return new ReturnFareUnion();
                // A date token appears when the reader has parsed a date-like string; it is read
                // back as a string.
                case JsonToken.String:
                case JsonToken.Date:
                    return new ReturnFareUnion { String = serializer.Deserialize<string>(reader) };
                case JsonToken.StartArray:
                    return new ReturnFareUnion { ReturnFareElementArray = serializer.Deserialize<List<ReturnFareElement>>(reader) };
            }
            // Any other token, such as a number, an object or a boolean, fails with this
            // exception.
            throw new Exception("Cannot unmarshal type ReturnFareUnion");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            var value = (ReturnFareUnion)untypedValue;
            // On write, a non-null String takes precedence. Otherwise the array is written, which
            // comes out as JSON null when both members are null.
            if (value.String != null)
                serializer.Serialize(writer, value.String);
            else
                serializer.Serialize(writer, value.ReturnFareElementArray);
        }
    }
}
