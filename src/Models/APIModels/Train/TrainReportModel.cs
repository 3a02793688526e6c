/*
 * Describes the JSON reply for a list of train report entries: a status block and a details array
 * in which each TrainReportDetail is one booked leg with fares, PNR, station details, commission
 * breakdown and passenger counts. TrainReportCommission and NDetail are also used by the
 * single-report model in TrainReportDetailModel.cs, whose TrainTransBooking carries exactly the
 * same keys as TrainReportDetail. TrainReportBooking has the same leg keys minus admin, station
 * details, commission and passenger counts, and adds TotalFare, BookingID and a computed barcode
 * URL.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorvoNex.Models.APIModels.Train
{
    public partial class TrainReportModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }

        /// <summary>
        /// A missing details key leaves the list null, while an empty JSON array gives an empty
        /// list; code reading entries must handle both.
        /// </summary>
        [JsonProperty("details")]
        public List<TrainReportDetail> Details { get; set; }
    }

    public partial class TrainReportDetail
    {
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("train_transaction_id")]
        public long TrainTransactionId { get; set; }

        /// <summary>
        /// Kept as a string and not interpreted by anything in this file.
        /// </summary>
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
        /// Etd and Eta must be present and non-null, since DateTimeOffset is not nullable and
        /// Newtonsoft throws on a null value.
        /// </summary>
        [JsonProperty("etd")]
        public DateTimeOffset Etd { get; set; }

        [JsonProperty("eta")]
        public DateTimeOffset Eta { get; set; }

        /// <summary>
        /// Fare fields are doubles, so whole and fractional amounts from the JSON both bind without
        /// conversion errors.
        /// </summary>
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
    }

    public partial class TrainReportCommission
    {
        /// <summary>
        /// Amount fields mix types: Nra is a double, Np a string that receives the text of any JSON
        /// number sent, and the others are longs.
        /// </summary>
        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("np")]
        public string Np { get; set; }

        [JsonProperty("pusat")]
        public long Pusat { get; set; }

        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        [JsonProperty("fsb")]
        public long Fsb { get; set; }

        [JsonProperty("member")]
        public long Member { get; set; }

        [JsonProperty("share")]
        public long Share { get; set; }

        [JsonProperty("upline")]
        public long Upline { get; set; }
    }

    public partial class NDetail
    {
        /// <summary>
        /// Station record used for both origin_detail and destination_detail in the report models.
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }
    }

    /// <summary>
    /// Declared without partial, unlike the other models here, so all of its members must stay in
    /// this one declaration.
    /// </summary>
    public class TrainReportBooking
    {
        /// <summary>
        /// TotalFare and BookingID carry no JsonProperty, so Newtonsoft binds them by property
        /// name, matching case-insensitively when reading.
        /// </summary>
        public double TotalFare { get; set; }
        public string BookingID { get; set; }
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

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("pnr")]
        public string Pnr { get; set; }

        /// <summary>
        /// Same barcode URL as TrainTransBooking.BarcodeUrl; a null Pnr leaves the data value
        /// empty.
        /// </summary>
        public string BarcodeUrl => $"https://barcode.tec-it.com/barcode.ashx?data={Pnr}&code=Code128&multiplebarcodes=false&translate-esc=false&unit=Fit&dpi=96&imagetype=Png&rotation=0&color=%23000000&bgcolor=%23ffffff&qunit=Mm&quiet=0";
    }
}
