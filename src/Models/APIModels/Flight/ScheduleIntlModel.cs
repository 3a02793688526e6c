/*
 * Models the international schedule search response and its JSON round trip: FromJson and ToJson
 * both use ConverterIntl.Settings, and several properties add their own converters. The status
 * holds a code and a message list; the details echo the query and hold a schedule whose departure
 * and return lists contain options, each with flight legs and fare offers. Numeric fields that may
 * arrive as text are read through string-parsing converters, and DecodingChoiceConverter handles
 * the nullable return price.
 */
namespace TorvoNex.Models.APIModels.Flight
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using TorvoNex.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ScheduleIntlModel
    {
        [JsonProperty("status")]
        public StatusIntl Status { get; set; }

        [JsonProperty("details")]
        public DetailsIntl Details { get; set; }

        /// <summary>
        /// ConverterIntl.Settings turns off automatic date parsing, so string fields such as Std
        /// and Sta keep their raw text, while DateTime and DateTimeOffset fields are parsed by the
        /// registered IsoDateTimeConverter.
        /// </summary>
        public static ScheduleIntlModel FromJson(string json) => JsonConvert.DeserializeObject<ScheduleIntlModel>(json, ConverterIntl.Settings);
    }

    public class DetailsIntl
    {
        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        [JsonProperty("flight")]
        public string Flight { get; set; }

        /// <summary>
        /// Unlike tgl_ret, which stays raw text, tgl_dep must parse as a date; text without an
        /// offset is taken as UTC.
        /// </summary>
        [JsonProperty("tgl_dep")]
        public DateTimeOffset TglDep { get; set; }

        [JsonProperty("tgl_ret")]
        public string TglRet { get; set; }

        /// <summary>
        /// These counts go through ParseStringConverter, unlike the plain long counts in
        /// FareDetails and FarezIntl.
        /// </summary>
        [JsonProperty("adt")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Inf { get; set; }

        [JsonProperty("cabin")]
        public string Cabin { get; set; }

        [JsonProperty("schedule")]
        public ScheduleIntl Schedule { get; set; }
        /// <summary>
        /// Has no JsonProperty, so it maps to a key named ScheduleRaw on read and write.
        /// </summary>
        public string ScheduleRaw { get; set; }
    }

    public class ScheduleIntl
    {
        [JsonProperty("departure")]
        public List<FlightObjIntl> Departure { get; set; }

        [JsonProperty("return")]
        public List<FlightObjIntl> Return { get; set; }
    }

    /// <summary>
    /// Mirrors FlightObjIntl field for field; the schedule lists are typed as FlightObjIntl.
    /// </summary>
    public class DepartureIntl
    {
        [JsonProperty("ac")]
        public string Ac { get; set; }

        [JsonProperty("food")]
        public bool Food { get; set; }

        [JsonProperty("tax")]
        public bool Tax { get; set; }

        [JsonProperty("baggage")]
        public string Baggage { get; set; }

        [JsonProperty("durasi")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Durasi { get; set; }

        [JsonProperty("Flights")]
        public List<FlightIntl> Flights { get; set; }

        [JsonProperty("Fares")]
        public List<ReturnFareIntl> Fares { get; set; }

    }

    public class FlightIntl
    {
        [JsonProperty("ac")]
        public string Ac { get; set; }
        public string AirlineName =>
            Constants.AirlineNames.FirstOrDefault(x => x.Code.Equals(Ac)).Name ?? Ac;
        [JsonProperty("FlightNo")]
        public string FlightNo { get; set; }

        [JsonProperty("STD")]
        public string Std { get; set; }

        [JsonProperty("STA")]
        public string Sta { get; set; }

        /// <summary>
        /// Etd and Eta are parsed into DateTime by the IsoDateTimeConverter, while Std and Sta
        /// remain strings.
        /// </summary>
        [JsonProperty("ETD")]
        public DateTime Etd { get; set; }

        [JsonProperty("ETA")]
        public DateTime Eta { get; set; }

        /// <summary>
        /// These five properties have no JSON attributes and so use their property names as keys.
        /// Fares here is a single ReturnFareIntl, whereas an option's Fares is a list.
        /// </summary>
        public bool IsLast { get; set; }
        public Constants.IndoAirport StdAir { get; set; }
        public Constants.IndoAirport StaAir { get; set; }
        public ReturnFareIntl Fares { get; set; }
        public string AirlineLogo { get; set; }
    }


    public class FlightObjIntl
    {
        [JsonProperty("ac")]
        public string Ac { get; set; }

        [JsonProperty("food")]
        public bool Food { get; set; }

        [JsonProperty("tax")]
        public bool Tax { get; set; }

        [JsonProperty("baggage")]
        public string Baggage { get; set; }

        [JsonProperty("durasi")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Durasi { get; set; }

        [JsonProperty("Flights")]
        public List<FlightIntl> Flights { get; set; }

        [JsonProperty("Fares")]
        public List<ReturnFareIntl> Fares { get; set; }
    }

    public class ReturnFareIntl
    {
        [JsonProperty("seatAvl")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long SeatAvl { get; set; }

        [JsonProperty("price")]
        public long Price { get; set; }

        [JsonProperty("selectedIDdep")]
        public string FareIDdep { get; set; }

        [JsonProperty("selectedIDret")]
        public string FareIDret { get; set; }

        /// <summary>
        /// Prefers the departure ID and falls back to the return ID when the departure ID is null
        /// or empty, e.g. FareIDdep "" and FareIDret "R7" give "R7".
        /// </summary>
        public string FareID => string.IsNullOrEmpty(FareIDdep) ? FareIDret : FareIDdep;

        [JsonProperty("TotalFare")]
        public long TotalFare { get; set; }

        [JsonProperty("EstimationPrice")]
        public long EstimationPrice { get; set; }

        [JsonProperty("NTA")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Nta { get; set; }

        /// <summary>
        /// Accepts a JSON integer or integer text, e.g. "1500000" gives 1500000, and null. Other
        /// tokens throw.
        /// </summary>
        [JsonProperty("price_return")]
        [JsonConverter(typeof(DecodingChoiceConverter))]
        public long? PriceReturn { get; set; }
    }

    /// <summary>
    /// SelectedIDdep is a long here, read through ParseStringConverter, whereas ReturnFareIntl
    /// keeps the same key as a string.
    /// </summary>
    public class ReturnFareElement
    {
        [JsonProperty("selectedIDdep")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long SelectedIDdep { get; set; }

        [JsonProperty("price")]
        public long Price { get; set; }
    }

    public class StatusIntl
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }

    /// <summary>
    /// Holds either a list of ReturnFareElement or a string. The implicit conversions let either be
    /// assigned directly and leave the other field null.
    /// </summary>
    public struct ReturnFareUnion
    {
        public List<ReturnFareElement> ReturnFareElementArray;
        public string String;

        public static implicit operator ReturnFareUnion(List<ReturnFareElement> ReturnFareElementArray) => new ReturnFareUnion { ReturnFareElementArray = ReturnFareElementArray };
        public static implicit operator ReturnFareUnion(string String) => new ReturnFareUnion { String = String };
    }

    public static class SerializeIntl
    {
        public static string ToJson(this ScheduleIntlModel self) => JsonConvert.SerializeObject(self, ConverterIntl.Settings);
    }

    internal static class ConverterIntl
    {
        /// <summary>
        /// MetadataPropertyHandling.Ignore stops keys such as $id or $type from being read as
        /// metadata. DateParseHandling.None leaves date-like text as strings unless a DateTime
        /// target's converter parses it. Converters set by attributes on properties take precedence
        /// over these.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                ReturnFareUnionConverter.Singleton,
                new IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
            },
        };
    }

    internal class DecodingChoiceConverter : JsonConverter
    {
        public static readonly DecodingChoiceConverter Singleton = new DecodingChoiceConverter();

        /// <summary>
        /// CanConvert only matters when the converter is registered in a converters list; applied
        /// through a JsonConverter attribute, as on PriceReturn, it is used regardless.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(long) || t == typeof(long?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            switch (reader.TokenType)
            {
                case JsonToken.Integer:
                    return serializer.Deserialize<long>(reader);
                case JsonToken.String:
                case JsonToken.Date:
                    long l;
                    // Int64.TryParse uses the current culture with integer style, so "1500000"
                    // parses but "1,500,000", "12.5" or an empty string fall through to the throw.
                    if (Int64.TryParse(serializer.Deserialize<string>(reader), out l)) return l;
                    break;
            }
            // Any other token, such as a float, boolean or object, also ends here as a plain
            // Exception.
            throw new Exception("Cannot unmarshal type long");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            // Writes null for a null value; otherwise unboxes to long and writes a number, so text
            // read as "1500000" is written back as 1500000.
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (long)untypedValue;
            serializer.Serialize(writer, value);
            return;
        }
    }
}
