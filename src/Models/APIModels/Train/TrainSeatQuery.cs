/*
 * Declares the Newtonsoft.Json shapes for the seat-map and issuance exchanges. TrainSeatQueries is
 * the seat-map request, TrainSeats with TrainSeatDeparture and TrainSeatMap holds the returned
 * maps per direction, and TrainIssuedModel with its nested types holds the reply after a
 * transaction is issued. TrainRespStatus, the status block that also heads the report models, is
 * declared here too. Several keys are bound to different CLR types in different classes, which
 * decides how Newtonsoft converts each value.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorvoNex.Models.APIModels.Train
{
    /// <summary>
    /// Trip is a plain string here, unlike the enum used by TrainScheduleQuery, and TglDep has no
    /// converter, so Newtonsoft writes it in its default ISO 8601 form with the offset.
    /// </summary>
    public class TrainSeatQueries
    {
        [JsonProperty("trip")]
        public string Trip { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        [JsonProperty("tgl_dep")]
        public DateTimeOffset TglDep { get; set; }

        /// <summary>
        /// The C# names differ from the keys, but the attribute key is what appears in the JSON:
        /// Adult is written as adt.
        /// </summary>
        [JsonProperty("adt")]
        public long Adult { get; set; }

        [JsonProperty("chd")]
        public long Child { get; set; }

        [JsonProperty("inf")]
        public long Infant { get; set; }

        /// <summary>
        /// No null-ignore setting here, so an unset selection is written as null instead of being
        /// left out as in TrainScheduleQuery.
        /// </summary>
        [JsonProperty("selectedIDdep")]
        public string SelectedIDdep { get; set; }
    }

    public partial class TrainSeats
    {
        [JsonProperty("departure")]
        public TrainSeatDeparture Departure { get; set; }

        /// <summary>
        /// Return reuses TrainSeatDeparture and stays null when the reply has no return key.
        /// </summary>
        [JsonProperty("return")]
        public TrainSeatDeparture Return { get; set; }
    }

    public class TrainSeatDeparture
    {
        [JsonProperty("TrainNo")]
        public string TrainNo { get; set; }

        [JsonProperty("SubClass")]
        public string SubClass { get; set; }

        [JsonProperty("seat_map")]
        public List<TrainSeatMap> SeatMap { get; set; }
    }

    public class TrainSeatMap
    {
        [JsonProperty("kode_wagon")]
        public string KodeWagon { get; set; }

        [JsonProperty("no_wagon")]
        public long NoWagon { get; set; }

        [JsonProperty("jml_row")]
        public long JmlRow { get; set; }

        [JsonProperty("jml_col")]
        public long JmlCol { get; set; }

        /// <summary>
        /// A list of lists of strings; nothing in this class checks its sizes against JmlRow or
        /// JmlCol.
        /// </summary>
        [JsonProperty("avl")]
        public List<List<string>> Avl { get; set; }
    }

    public partial class TrainIssuedModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }

        [JsonProperty("response")]
        public TrainIssuedResponse Response { get; set; }

        /// <summary>
        /// Details and Response.Transaction carry the same keys but bind some to different types,
        /// so the same value can arrive as text in one and as a number in the other.
        /// </summary>
        [JsonProperty("details")]
        public TrainIssuedDetailz Details { get; set; }
    }

    public partial class TrainIssuedDetailz
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("trip_type_id")]
        public string TripTypeId { get; set; }

        [JsonProperty("sip_service_id")]
        public long SipServiceId { get; set; }

        /// <summary>
        /// Counts are strings here, so a JSON number 2 arrives as "2", while TrainIssuedTransaction
        /// reads the same keys as long; TotalFare is long here but double there.
        /// </summary>
        [JsonProperty("adt")]
        public string Adt { get; set; }

        [JsonProperty("chd")]
        public string Chd { get; set; }

        [JsonProperty("inf")]
        public string Inf { get; set; }

        [JsonProperty("total_fare")]
        public long TotalFare { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("buyer_id")]
        public long BuyerId { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
    }

    public partial class TrainIssuedResponse
    {
        [JsonProperty("transaction")]
        public TrainIssuedTransaction Transaction { get; set; }

        [JsonProperty("booking")]
        public TrainIssuedBooking Booking { get; set; }
    }

    public partial class TrainIssuedBooking
    {
        [JsonProperty("departure")]
        public TrainIssuedTrip Departure { get; set; }

        [JsonProperty("return")]
        public TrainIssuedTrip Return { get; set; }
    }

    public partial class TrainIssuedTrip
    {
        [JsonProperty("origin")]
        public string Origin { get; set; }

        [JsonProperty("destination")]
        public string Destination { get; set; }

        [JsonProperty("paxpaid")]
        public double Paxpaid { get; set; }

        [JsonProperty("train_name")]
        public string TrainName { get; set; }

        [JsonProperty("train_number")]
        public string TrainNumber { get; set; }

        [JsonProperty("class")]
        public string Class { get; set; }

        [JsonProperty("subclass")]
        public string Subclass { get; set; }

        [JsonProperty("etd")]
        public DateTimeOffset Etd { get; set; }

        [JsonProperty("eta")]
        public DateTimeOffset Eta { get; set; }

        /// <summary>
        /// TrainTransactionId is a string here but a long in the report models.
        /// </summary>
        [JsonProperty("train_transaction_id")]
        public string TrainTransactionId { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Nta is a string and Nra a double, so only Nra can be used in arithmetic without parsing.
        /// </summary>
        [JsonProperty("nta")]
        public string Nta { get; set; }

        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("pnr")]
        public string Pnr { get; set; }
    }

    public partial class TrainIssuedTransaction
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("trip_type_id")]
        public string TripTypeId { get; set; }

        [JsonProperty("sip_service_id")]
        public long SipServiceId { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("total_fare")]
        public double TotalFare { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("buyer_id")]
        public long BuyerId { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
    }

    public partial class TrainRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        /// <summary>
        /// Message is a list of strings, null when the key is missing and empty for an empty array.
        /// </summary>
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
