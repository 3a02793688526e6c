/*
 * Builds one displayable flight ticket from either a domestic or an international search result.
 * The domestic constructor pairs each leg with its fare list by position and pads missing fare
 * lists first. It stamps each fare with the leg's airline code, flight number and class label, and
 * sums prices and durations over all legs. The international constructor gives every leg the first
 * fare list and reads the total duration from the result itself. Both set the crossed-out price
 * text only when a lower estimated price is used instead of the total fare.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.ViewModels.Flight;
using Xamarin.Essentials;

namespace TorvoNex.Models.Flight
{
    public class FlightTicket
    {
        public DateTime BoardingTime { set; get; }
        public DateTime DepartureTime { set; get; }
        public string BoardingAirport { set; get; }
        public string DepartureAirport { set; get; }
        public string FlightTime { set; get; }
        public int Stops { set; get; }
        // ReSharper disable once InconsistentNaming
        public long Duration { get; set; }
        public bool IsDomestic { set; get; }
        public string StopsAirport { set; get; }
        public long Price { set; get; }
        public string PriceCoret { set; get; }
        public string AirlineLogo { set; get; }
        public string AirlineCode { set; get; }
        public string AirlineCodeReal { set; get; }
        public string FlightNo { set; get; }
        public string FlightClass { set; get; }
        public string AirlineName { set; get; }
        /// <summary>
        /// Is not set by either constructor; code outside them sets it.
        /// </summary>
        public FlightTicket ReturnTicket { set; get; }
        public List<FlightDom> FlightsDom { get; set; } = new List<FlightDom>();
        public List<FlightIntl> FlightsIntl { get; set; } = new List<FlightIntl>();
        public FlightObjIntl FlightObjIntl { get; set; }
        public FlightObjDom FlightObjDom { get; set; }

        public FlightTicket()
        {

        }
        /// <summary>
        /// Expects at least one leg and one fare list. It changes the passed object: flight.Fares
        /// can be replaced, and the legs and their fares are changed in place.
        /// </summary>
        public FlightTicket(FlightObjDom flight)
        {
            IsDomestic = true;
            BoardingTime = flight.Flights[0].Etd;
            DepartureTime = flight.Flights[flight.Flights.Count - 1].Eta;
            BoardingAirport = flight.Flights[0].Std;
            DepartureAirport = flight.Flights[flight.Flights.Count - 1].Sta;
            AirlineCode = flight.Flights[0].AirlineCode;
            AirlineLogo = $"https://www.gstatic.com/flights/airline_logos/70px/{AirlineCode}.png";
            FlightNo = "";
            // When there are fewer fare lists than legs, placeholder lists with zeroed prices and
            // IsEmpty set are put in front of the first real list. For example, 3 legs and 1 fare
            // list give refill 2 and the order [empty, empty, Fares[0]], so the real fare lines up
            // with the last leg.
            if (flight.Fares.Count < flight.Flights.Count)
            {
                var refill = flight.Flights.Count - flight.Fares.Count;
                var paddedFares = new List<List<FareDom>>();
                for (var i = 0; i < refill; i++)
                {
                    var fareList = FlightSearchPageViewModel.Clone(flight.Fares[0]);
                    var fareItem = fareList[0];
                    fareItem.EstimationPrice = 0;
                    fareItem.TotalFare = 0;
                    fareItem.SelectedIDdep = "";
                    fareItem.SelectedIDRet = "";
                    fareItem.IsEmpty = true;
                    fareList.Clear();
                    fareList.Add(fareItem);
                    paddedFares.Add(fareList);
                }
                // Only Fares[0] is kept after the padding; any other original fare lists are
                // dropped.
                paddedFares.Add(flight.Fares[0]);
                flight.Fares = paddedFares;
            }
            long sumEstPrice = 0;
            long sumTotalPrice = 0;
            foreach (var fareData in flight.Fares)
            {
                sumEstPrice += fareData[0].EstimationPrice;
                sumTotalPrice += fareData[0].TotalFare;
            }
            // The estimated sum is used when it is above 1, otherwise the total fare sum. For
            // example, estimates 900000 and totals 1000000 give Price 900000.
            Price = sumEstPrice > 1 ? sumEstPrice : sumTotalPrice;
            // Stays empty unless a lower estimate was used, in which case it holds the total fare
            // formatted with the id-ID currency format.
            PriceCoret = Price == sumTotalPrice || sumEstPrice < 1 ? "" : sumTotalPrice.ToString("C", CultureInfo.GetCultureInfo("id-ID"));

            // IndexOf looks up each leg's position in the original list, so leg i takes
            // flight.Fares[i]; this needs the fare list count to match the leg count.
            foreach (var f in flight.Flights.ToList())
            {
                FlightNo += f.FlightNo + ",";
                Duration += f.Durasi;
                
                var index = flight.Flights.IndexOf(f);
                var faresData = flight.Fares[index];
                
                // Marks the first fare of each leg as the selected one.
                faresData[0].IsSelected = true;
                // set airline code from service
                f.Fares = faresData.Select(c =>
                {
                    c.Ac = f.AirlineCode;
                    return c;
                }).ToList();
                // set flight no from service
                f.Fares = faresData.Select(c =>
                {
                    c.FlightNo = f.FlightNo;
                    return c;
                }).ToList();
                // convert subclass service to name mapping
                f.Fares = faresData.Select(c =>
                {
                    // Must run after the airline-code step above, because it reads c.Ac; FareDom
                    // is a class here, so the fares keep the values set in the earlier steps.
                    c.ClassLabel = Services.Constants.AcToName(c.Ac, c.SubClass);
                    return c;
                }).ToList();
                // The leg's shown price is the RealPrice of its first fare.
                f.SelectedPrice = f.Fares[0].RealPrice;
                
                f.AirlineLogo = $"https://www.gstatic.com/flights/airline_logos/70px/{f.AirlineCode}.png";
                
                FlightsDom.Add(f);
            }
            
            StopsAirport = "";
            // A single leg counts as direct or one transit according to its Transit flag. Several
            // legs are labelled and counted with the count minus one, e.g. 3 legs give "2 kali
            // Transit" and 2 Stops.
            if (flight.Flights.Count == 1)
            {
                if (flight.Flights[0].Transit == 0)
                {
                    StopsAirport = "Langsung";
                    Stops = 0;
                }
                else
                {
                    StopsAirport = "Transit 1 kali";
                    Stops = 1;
                }
            }
            else
            {
                StopsAirport = (flight.Flights.Count - 1) + " kali Transit";
                Stops = flight.Flights.Count - 1;
            }

            AirlineName = flight.Flights[0].AirlineName;

            // Removes the trailing comma(s) left by the loop, e.g. "GA100,GA200," becomes
            // "GA100,GA200".
            FlightNo = new Regex(@",+$", RegexOptions.None)
                .Replace(FlightNo, "");
            // Duration is read as minutes. For example, 150 gives " 2jam 30mnt", 45 gives "
            // 45mnt", and 120 gives " 2jam"; the leading space is kept.
            var ts = TimeSpan.FromMinutes(Duration);
            FlightTime = $@" {(int)ts.TotalHours}jam {ts.Minutes}mnt".Replace(" 0jam ", " ").Replace(" 0mnt", "");
        }

        /// <summary>
        /// Expects at least one leg and one fare list, and sets the legs' fares and logos in place
        /// on the passed object.
        /// </summary>
        public FlightTicket(FlightObjIntl flight)
        {
            IsDomestic = false;
            BoardingTime = flight.Flights[0].Etd;
            DepartureTime = flight.Flights[flight.Flights.Count - 1].Eta;
            BoardingAirport = flight.Flights[0].Std;
            DepartureAirport = flight.Flights[flight.Flights.Count - 1].Sta;
            // Unlike the domestic path, Stops here is the number of legs, so a direct flight has
            // Stops 1 while its label shows the count minus one.
            Stops = flight.Flights.Count;
            StopsAirport = Stops == 1 ? "Langsung" : (Stops - 1) + " kali transit";
            AirlineCode = flight.Ac;

            // The estimate is used only when it is above 1 and below the total fare; otherwise the
            // total fare is used.
            Price = flight.Fares[0].EstimationPrice > 1 && flight.Fares[0].EstimationPrice < flight.Fares[0].TotalFare ? flight.Fares[0].EstimationPrice : flight.Fares[0].TotalFare;
            // Empty when the total fare was used; otherwise it holds the total fare in the id-ID
            // currency format with "Rp" replaced by "IDR ".
            PriceCoret = Price == flight.Fares[0].TotalFare ? "" : flight.Fares[0].TotalFare.ToString("C", CultureInfo.GetCultureInfo("id-ID")).Replace("Rp", "IDR ");
            FlightNo = "";
            foreach (var f in flight.Flights)
            {
                FlightNo += f.FlightNo + ",";
                // Every leg receives the same first fare list, as the international result prices
                // the trip as a whole.
                f.Fares = flight.Fares[0];

                f.AirlineLogo = $"https://www.gstatic.com/flights/airline_logos/70px/{f.Ac}.png";
                FlightsIntl.Add(f);
                // Set once, from the first leg's airline code; later legs do not change it.
                if (AirlineLogo == null)
                {
                    AirlineLogo = $"https://www.gstatic.com/flights/airline_logos/70px/{f.Ac}.png";
                }


            }
            AirlineName = flight.Flights[0].AirlineName;

            FlightNo = new Regex(@",+$", RegexOptions.None)
                .Replace(FlightNo, "");
            var ts = TimeSpan.FromMinutes(flight.Durasi);
            // ReSharper disable once PossibleLossOfFraction
            Duration = Convert.ToInt64(ts.TotalMinutes);
            // Same label format as the domestic path, but built from flight.Durasi rather than a
            // sum over the legs.
            FlightTime = $@" {(int)ts.TotalHours}jam {ts.Minutes}mnt".Replace(" 0jam ", " ").Replace(" 0mnt", "");

            // Keeps the source result for later use; the domestic constructor does not set
            // FlightObjDom in the same way.
            FlightObjIntl = flight;
        }
    }
}
