/*
 * Describes the JSON reply for one train transaction report, read with Newtonsoft.Json: a status
 * block plus a details object whose transactions member holds the transaction with its user,
 * per-leg bookings, passengers and buyer. Each JsonProperty attribute binds a snake_case key to a
 * property. IsRoundTrip, BarcodeUrl, NameAndPhone and Ages have no key and are computed from other
 * properties each time they are read, so they reflect whatever the deserializer stored. A
 * non-nullable DateTimeOffset or numeric property makes Newtonsoft throw if the reply sends null
 * for it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorvoNex.Models.APIModels.Train
{
    public partial class TrainReportDetailModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }

        [JsonProperty("details")]
        public ReportDetails Details { get; set; }
    }

    public partial class ReportDetails
    {
        /// <summary>
        /// Bound to a single ReportTransactions object even though the key is plural, so a JSON
        /// array under transactions fails to deserialize into this property.
        /// </summary>
        [JsonProperty("transactions")]
        public ReportTransactions Transactions { get; set; }
    }

    public partial class ReportTransactions
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("buyer_id")]
        public long BuyerId { get; set; }

        /// <summary>
        /// Kept as the raw string from the reply; IsRoundTrip below is the only interpretation made
        /// of it here.
        /// </summary>
        [JsonProperty("trip_type_id")]
        public string TripTypeId { get; set; }
        /// <summary>
        /// Lower-cases before comparing, so "R" and "r" both give true and any other value gives
        /// false; a null TripTypeId throws NullReferenceException when the property is read.
        /// </summary>
        public bool IsRoundTrip => TripTypeId.ToLower().Equals("r");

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

        /// <summary>
        /// Typed as object, so Newtonsoft stores whatever JSON value arrives without conversion:
        /// null, a boxed primitive, or a JToken for objects and arrays.
        /// </summary>
        [JsonProperty("deleted_at")]
        public object DeletedAt { get; set; }

        [JsonProperty("user")]
        public TrainCurrentUser User { get; set; }

        /// <summary>
        /// Neither list has an initializer, so a reply without the key leaves it null rather than
        /// empty; callers must check before iterating.
        /// </summary>
        [JsonProperty("bookings")]
        public List<TrainTransBooking> Bookings { get; set; }

        [JsonProperty("passengers")]
        public List<TrainPassenger> Passengers { get; set; }

        [JsonProperty("buyer")]
        public ReportTransBuyer Buyer { get; set; }
    }

    public partial class TrainCurrentUser
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }

        /// <summary>
        /// Deposit is a string while Point is a long, so a numeric deposit in the JSON arrives as
        /// its text, e.g. 1500 becomes "1500".
        /// </summary>
        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        [JsonProperty("point")]
        public long Point { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("birth_date")]
        public DateTimeOffset BirthDate { get; set; }

        [JsonProperty("actived")]
        public long Actived { get; set; }

        [JsonProperty("suspended")]
        public long Suspended { get; set; }

        [JsonProperty("upline")]
        public long Upline { get; set; }

        [JsonProperty("created_by")]
        public long CreatedBy { get; set; }

        [JsonProperty("login_status")]
        public long LoginStatus { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("type_user_id")]
        public long TypeUserId { get; set; }

        /// <summary>
        /// Typed as object like DeletedAt, so any JSON shape is accepted and stored as received.
        /// </summary>
        [JsonProperty("subagent_configuration")]
        public object SubagentConfiguration { get; set; }
    }

    public partial class TrainTransBooking
    {
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("train_transaction_id")]
        public long TrainTransactionId { get; set; }

        [JsonProperty("depart_return_id")]
        public string DepartReturnId { get; set; }

        [JsonProperty("origin")]
        public string Origin { get; set; }

        [JsonProperty("destination")]
        public string Destination { get; set; }

        [JsonProperty("train_name")]
        public string TrainName { get; set; }

        [JsonProperty("train_number")]
        public string TrainNumber { get; set; }

        [JsonProperty("class")]
        public string Class { get; set; }

        [JsonProperty("subclass")]
        public string Subclass { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the offset sent in the reply, so departure and arrival times are
        /// not shifted to local time on reading.
        /// </summary>
        [JsonProperty("etd")]
        public DateTimeOffset Etd { get; set; }

        [JsonProperty("eta")]
        public DateTimeOffset Eta { get; set; }

        [JsonProperty("paxpaid")]
        public double Paxpaid { get; set; }

        [JsonProperty("nta")]
        public double Nta { get; set; }

        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pr")]
        public double Pr { get; set; }

        [JsonProperty("admin")]
        public double Admin { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("pnr")]
        public string Pnr { get; set; }

        /// <summary>
        /// NDetail, declared in TrainReportModel.cs, carries a station's code, name and city; the
        /// origin and destination keys above hold only the plain strings.
        /// </summary>
        [JsonProperty("destination_detail")]
        public NDetail DestinationDetail { get; set; }

        [JsonProperty("origin_detail")]
        public NDetail OriginDetail { get; set; }

        [JsonProperty("commission")]
        public TrainReportCommission Commission { get; set; }

        [JsonProperty("adult")]
        public long Adult { get; set; }

        [JsonProperty("child")]
        public long Child { get; set; }

        [JsonProperty("infant")]
        public long Infant { get; set; }

        /// <summary>
        /// Builds an image URL for an external barcode service with Pnr as the data parameter and
        /// fixed Code128 rendering options; colours are written percent-encoded. A null Pnr leaves
        /// the data value empty.
        /// </summary>
        public string BarcodeUrl => $"https://barcode.tec-it.com/barcode.ashx?data={Pnr}&code=Code128&multiplebarcodes=false&translate-esc=false&unit=Fit&dpi=96&imagetype=Png&rotation=0&color=%23000000&bgcolor=%23ffffff&qunit=Mm&quiet=0";
    }

    public partial class ReportTransBuyer
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Formats as Name (Phone): Name "Buyer" and Phone "555" give "Buyer (555)"; a null part
        /// becomes empty text, so both null gives " ()".
        /// </summary>
        public string NameAndPhone => $"{Name} ({Phone})";

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }

    public partial class TrainPassenger
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("train_transaction_id")]
        public long TrainTransactionId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
        /// <summary>
        /// Compares the type code exactly and case-sensitively: "adt" returns the first label,
        /// "chd" the second, and every other value, including "inf", "ADT" or an empty string,
        /// falls through to the last label. A null Type throws NullReferenceException.
        /// </summary>
        public string Ages
        {
            get
            {
                if (Type.Equals("adt"))
                    return "Dewasa";
                else if (Type.Equals("chd"))
                    return "Anak";
                return "Bayi";
            }
        }

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft binds it by the property name Index rather
        /// than a snake_case key.
        /// </summary>
        public int Index { get; set; }

        [JsonProperty("identity_number")]
        public string IdentityNumber { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Departure and Return seats are separate SeatOfTrain objects; either stays null when its
        /// key is missing from the reply.
        /// </summary>
        [JsonProperty("seat")]
        public PassengerSeat Seat { get; set; }
    }

    public partial class PassengerSeat
    {
        [JsonProperty("departure")]
        public SeatOfTrain Departure { get; set; }

        [JsonProperty("return")]
        public SeatOfTrain Return { get; set; }
    }
}
