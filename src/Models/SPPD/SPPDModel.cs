/*
 * Models a JSON response for Newtonsoft.Json as classes nested in SPPDModel: a status block and a
 * list of requests, each holding flight legs, hotel stays and passengers. Most properties bind one
 * JSON key; the rest are computed on each read from those keys or are JsonIgnore values set by
 * other code. The computed display properties expect filled data: an empty or null Airlines list,
 * a null Status or a null DepartReturnId makes their getters throw instead of returning a
 * fallback.
 */
using TorvoNex.Models.Flight;
using TorvoNex.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
namespace TorvoNex.Models.SPPD
{
    public class SPPDModel
    {
        public class DinasRequstModel
        {
            [JsonProperty("status")]
            public DinasRespStatus Status { get; set; }

            [JsonProperty("details")]
            public List<RequestDinasDetail> Details { get; set; }
        }

        public class RequestDinasDetail
        {
            [JsonProperty("id")]
            public long Id { get; set; }
            [JsonProperty("odr_number")]
            public string OdrNumber { get; set; }
            [JsonProperty("sppd_number")]
            public string SppdNumber { get; set; }
            [JsonProperty("work_description")]
            public string WorkDescription { get; set; }

            [JsonProperty("branch_office")]
            public string BranchOffice { get; set; }
            [JsonProperty("cost_center")]
            public string CostCenter { get; set; }
            [JsonProperty("request_source")]
            public string RequestSource { get; set; }

            [JsonProperty("invoice_number")]
            public string InvoiceNumber { get; set; }
            [JsonProperty("status")]
            public string Status { get; set; }
            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }

            [JsonProperty("updated_at")]
            public DateTimeOffset UpdatedAt { get; set; }

            /// <summary>
            /// Properties typed object take whatever JSON token arrives, so null, a string or a
            /// nested object all deserialize without error.
            /// </summary>
            [JsonProperty("deleted_at")]
            public object DeletedAt { get; set; }

            [JsonProperty("user_processed")]
            public string UserProcessed { get; set; }

            [JsonProperty("trip_type")]
            public string TripType { get; set; }

            [JsonProperty("airlines")]
            public List<DinasAirline> Airlines { get; set; }

            [JsonProperty("hotels")]
            public List<DinasHotel> Hotels { get; set; }

            [JsonProperty("paxes")]
            public List<DinasPax> Paxes { get; set; }

            /// <summary>
            /// Lists the route as each leg's Origin in order followed by the last leg's
            /// Destination, joined with " - "; legs A to B and B to A give "A - B - A". An empty
            /// Airlines makes Last() throw InvalidOperationException.
            /// </summary>
            public string Flights {
                get
                {
                    System.Collections.Generic.List<String> flights = new System.Collections.Generic.List<string>();
                    foreach (var a in this.Airlines)
                    {
                        flights.Add(a.Origin);
                    }
                    flights.Add(this.Airlines.Last().Destination);
                    return String.Join(" - ", flights);
                }
            }

            /// <summary>
            /// Shows the first leg's departure date, plus the last leg's when there are two or more
            /// legs, each as "dd MMM yyyy" in the current culture; one leg yields one date, and an
            /// empty list makes First() throw.
            /// </summary>
            public string DinasDateRange
            {
                get
                {
                    System.Collections.Generic.List<String> dates = new System.Collections.Generic.List<string>();
                    dates.Add(this.Airlines.First().DepartureDate.ToString("dd MMM yyyy"));
                    if (this.Airlines.Count() > 1)
                    {
                        dates.Add(this.Airlines.Last().DepartureDate.ToString("dd MMM yyyy"));
                    }
                    return String.Join(" - ", dates);
                }
            }

            /// <summary>
            /// True only if some leg has DepartReturnId exactly "r" (case-sensitive) and there are
            /// at least two legs; Any runs first, so a null id met before a match throws even for a
            /// single leg.
            /// </summary>
            public bool IsRoundTrip {
                get
                {
                    return this.Airlines.Any(x => x.DepartReturnId.Equals("r")) && this.Airlines.Count >= 2;
                }
            }
        }

        public class DinasAirline
        {
            [JsonProperty("id")]
            public long Id { get; set; }
            [JsonProperty("depart_return_id")]
            public string DepartReturnId { get; set; }
            [JsonProperty("origin")]
            public string Origin { get; set; }

            /// <summary>
            /// Both airport properties call Constants.AirportCodeToName on every read with the raw
            /// Origin or Destination string; JsonIgnore keeps the looked-up object out of
            /// serialization.
            /// </summary>
            [JsonIgnore]
            public Constants.IndoAirport AirOrigin
            {
                get
                {
                    return Constants.AirportCodeToName(this.Origin);
                }
            }
            [JsonIgnore]
             public Constants.IndoAirport AirDest
            {
                get
                {
                    return Constants.AirportCodeToName(this.Destination);
                }
            }
            /// <summary>
            /// Formats as City followed by Id in parentheses, so a lookup with City "X" and Id "Y"
            /// reads "X (Y)"; each label reads AirOrigin or AirDest twice, so the lookup runs twice
            /// per call.
            /// </summary>
            public string OriginLabel {
                get
                {
                    return this.AirOrigin.City + $" ({this.AirOrigin.Id})";
                }
            }

            public string DestLabel
            {
                get
                {
                    return this.AirDest.City + $" ({this.AirDest.Id})";
                }
            }
            [JsonProperty("destination")]
             public string Destination { get; set; }
            [JsonProperty("departure_date")]
            public DateTimeOffset DepartureDate { get; set; }

            /// <summary>
            /// Never filled from JSON; it stays default(DateTimeOffset) until other code sets it,
            /// and DateLabel prints it whenever IsRoundTrip is true.
            /// </summary>
            [JsonIgnore]
            public DateTimeOffset ReturnDate { get; set; }
            [JsonProperty("airlines_booking_id")]
            public object AirlinesBookingId { get; set; }
            [JsonProperty("issued_date")]
            public object IssuedDate { get; set; }
            [JsonProperty("status")]
            public string Status { get; set; }
            /// <summary>
            /// Set independently of DepartReturnId within this class; TripLabel returns "PP" and
            /// DateLabel a two-date range only while it is true.
            /// </summary>
            public bool IsRoundTrip { get; set; }
            public string TripLabel
            {
                get
                {
                    return this.IsRoundTrip ? "PP" : "";
                }
            }
            [JsonIgnore]
            public string DateLabel
            {
                get
                {
                    if (this.IsRoundTrip)
                    {
                        return this.DepartureDate.ToString("dd MMM yyyy") + " - " + this.ReturnDate.ToString("dd MMM yyyy");
                    } else
                    {
                        return this.DepartureDate.ToString("dd MMM yyyy");
                    }
                }
            }

            /// <summary>
            /// Exact, case-sensitive match on "unprocessed"; any other status disables booking, and
            /// a null Status throws NullReferenceException.
            /// </summary>
            public bool BookingEnable
            {
                get
                {
                    return this.Status.Equals("unprocessed");
                }
            }
        }
        /// <summary>
        /// One hotel stay with check-in and check-out times and a nested DinasCityDetails object
        /// describing its city.
        /// </summary>
        public class DinasHotel
        {
            [JsonProperty("id")]
            public long Id { get; set; }
            [JsonProperty("checkin")]
             public DateTimeOffset Checkin { get; set; }

             [JsonProperty("checkout")]
             public DateTimeOffset Checkout { get; set; }
             [JsonProperty("bed_type")]
             public string BedType { get; set; }

             [JsonProperty("hotels_booking_id")]
             public object HotelsBookingId { get; set; }

             [JsonProperty("issued_date")]
            public object IssuedDate { get; set; }

            [JsonProperty("city_details")]
             public DinasCityDetails CityDetails { get; set; }

             [JsonProperty("status")]
             public string Status { get; set; }
         }
        public class DinasCityDetails
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("city")]
            public string City { get; set; }

            /// <summary>
            /// Kept as the raw JSON string rather than converted to a bool.
            /// </summary>
            [JsonProperty("international")]
            public string International { get; set; }

            [JsonProperty("country")]
            public string Country { get; set; }
        }

        public class DinasPax
        {
            [JsonProperty("employee_number")]
            public string EmployeeNumber { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("first_name")]
            public string FirstName { get; set; }

            [JsonProperty("last_name")]
            public string LastName { get; set; }

            /// <summary>
            /// Joins FirstName and LastName with one space; a null part becomes empty, so a missing
            /// last name leaves a trailing space.
            /// </summary>
            public string FullName {
                get
                {
                    return this.FirstName + " " + this.LastName;
                }
            }

            /// <summary>
            /// Both are JsonIgnore, so they start null and hold only what other code assigns.
            /// </summary>
            [JsonIgnore]
            public string AirlineIds { get; set; }
            [JsonIgnore]
            public FlightSppd Flightsppd { get; set; }

            [JsonProperty("identity_number")]
            public string IdentityNumber { get; set; }

            [JsonProperty("birth_date")]
            public string BirthDate { get; set; }

            /// <summary>
            /// Parses BirthDate with DateTime.Parse in the current culture and converts it to a
            /// DateTimeOffset; a null or unparsable string returns DateTimeOffset.MinValue instead
            /// of throwing.
            /// </summary>
            [JsonIgnore]
            public DateTimeOffset BirthDateReal
            {
                get
                {
                    try
                    {
                        return DateTime.Parse(this.BirthDate);
                    } catch (Exception)
                    {
                        return DateTimeOffset.MinValue;
                    }
                }
                // The empty setter discards assignments, so the value always comes from BirthDate.
                set { }
            }

            [JsonProperty("position")]
            public string Position { get; set; }

            [JsonProperty("position_group")]
            public string PositionGroup { get; set; }

            [JsonProperty("position_class")]
            public string PositionClass { get; set; }

            [JsonProperty("work_unit")]
            public string WorkUnit { get; set; }

            [JsonProperty("work_location")]
            public string WorkLocation { get; set; }

            [JsonProperty("employee_category")]
            public object EmployeeCategory { get; set; }

            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("phone")]
            public string Phone { get; set; }
        }

        /// <summary>
        /// Same shape as the status blocks of the product and testimonial responses: a numeric
        /// code, a confirm string and a list of messages.
        /// </summary>
        public class DinasRespStatus
        {
            [JsonProperty("code")]
            public long Code { get; set; }

            [JsonProperty("confirm")]
            public string Confirm { get; set; }

            [JsonProperty("message")]
            public List<string> Message { get; set; }
        }
    }
}
