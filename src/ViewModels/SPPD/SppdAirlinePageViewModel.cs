/*
 * View model for a page that lists one business-trip request's flight legs and hotel stays and
 * starts a booking search for whichever one is tapped. A request arrives through navigation (or
 * from a built-in sample at design time) and is normalised: a "Return" trip is collapsed into a
 * single round-trip leg, and other trip types are shown leg by leg. At the same time the first
 * passenger is written into the static paxes field, along with the ids of the legs on show.
 * Selecting a leg builds a one-adult domestic flight search and navigates to the flight results.
 * Selecting a hotel builds a one-adult, one-room hotel query and navigates to the hotel results.
 * Destroy clears paxes when the page goes away.
 */
using System;
using System.Linq;

using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Commands;
using Xamarin.Forms;

using TorvoNex.Models;
using TorvoNex.Models.SPPD;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Converters;
using TorvoNex.Services;
using TorvoNex.ViewModels.Flight;
using TorvoNex.ViewModels.SPPD;
using TorvoNex.ViewModels.Hotel;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Models.Train;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using SPPDModel = TorvoNex.Models.SPPD.SPPDModel;

namespace TorvoNex.ViewModels.SPPD
{
    public class SppdAirlinePageViewModel : BindableBase, INavigatedAware, IDestructible
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        /// <summary>
        /// Static, so the booking pages opened from here (FlightTravelerFillerViewModel) read it. It
        /// holds the request's first passenger, and the last screen to navigate in overwrites it;
        /// Destroy clears it when the page closes, so later bookings are not prefilled.
        /// </summary>
        public static SPPDModel.DinasPax paxes;
        /// <summary>
        /// Navigation parameter key under which the calling page passes the RequestDinasDetail that
        /// OnNavigatedTo reads.
        /// </summary>
        public static readonly string SPPD_DETAIL = "sppd.detail";

        /// <summary>
        /// Both services come from Prism's container. The only other work done here is filling the
        /// page with sample data when it runs inside the designer.
        /// </summary>
        public SppdAirlinePageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            if (DesignMode.IsDesignModeEnabled)
            {
                // Design-time only: parses an embedded sample response so the previewer has legs,
                // hotels and a passenger to bind to.
                SPPDModel.DinasRequstModel dinas = JsonConvert.DeserializeObject<SPPDModel.DinasRequstModel>("{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Berhasil mendapatkan data\"        ]    },    \"details\": [        {            \"id\": 45,            \"odr_number\": \"TMC\",            \"sppd_number\": \"SPPD-000003\\t\",            \"work_description\": \"test\",            \"branch_office\": \"CGK\",            \"cost_center\": \"CGK\",            \"request_source\": \"AP1\",            \"invoice_number\": \"0\",            \"status\": \"waiting\",            \"created_at\": \"2019-01-07 08:40:30\",            \"updated_at\": \"2019-01-07 08:40:30\",            \"deleted_at\": null,            \"user_processed\": \"n/a\",            \"trip_type\": \"Return\",            \"airlines\": [                {                    \"id\": 43,                    \"depart_return_id\": \"d\",                    \"origin\": \"CGK\",                    \"destination\": \"SUB\",                    \"departure_date\": \"2017-12-21\",                    \"airlines_booking_id\": null,                    \"issued_date\": null,                    \"status\": \"unprocessed\"                },                {                    \"id\": 44,                    \"depart_return_id\": \"r\",                    \"origin\": \"SUB\",                    \"destination\": \"CGK\",                    \"departure_date\": \"2017-12-23\",                    \"airlines_booking_id\": null,                    \"issued_date\": null,                    \"status\": \"unprocessed\"                }            ],            \"hotels\": [                {                    \"id\": 13,                    \"checkin\": \"2017-12-21\",                    \"checkout\": \"2017-12-23\",                    \"bed_type\": \"Single\",                    \"hotels_booking_id\": null,                    \"issued_date\": null,                    \"city_details\": {                        \"id\": \"WSASIDSUB\",                        \"city\": \"Surabaya\",                        \"international\": \"0\",                        \"country\": \"Indonesia\"                    },                    \"status\": \"unprocessed\"                }            ],            \"paxes\": [                {                    \"employee_number\": \"APH-00008\",                    \"title\": \"MR\",                    \"first_name\": \"Budi\",                    \"last_name\": \" Santoso, Jr\",                    \"identity_number\": \"0\",                    \"birth_date\": \"1977-03-09\",                    \"position\": \"Information Technology Manager\",                    \"position_group\": \"\",                    \"position_class\": \"\",                    \"work_unit\": \"Information Technology\",                    \"work_location\": \"Kantor Pusat\",                    \"employee_category\": null,                    \"email\": \"employee@mail.example\",                    \"phone\": \"080000000000\"                }            ]        },        {            \"id\": 46,            \"odr_number\": \"TMC\",            \"sppd_number\": \"SPPD-000004\\t\",            \"work_description\": \"test\",            \"branch_office\": \"CGK\",            \"cost_center\": \"CGK\",            \"request_source\": \"AP1\",            \"invoice_number\": \"0\",            \"status\": \"waiting\",            \"created_at\": \"2019-01-07 08:42:39\",            \"updated_at\": \"2019-01-07 08:42:39\",            \"deleted_at\": null,            \"user_processed\": \"n/a\",            \"trip_type\": \"Return\",            \"airlines\": [                {                    \"id\": 45,                    \"depart_return_id\": \"d\",                    \"origin\": \"CGK\",                    \"destination\": \"SUB\",                    \"departure_date\": \"2019-02-01\",                    \"airlines_booking_id\": null,                    \"issued_date\": null,                    \"status\": \"unprocessed\"                },                {                    \"id\": 46,                    \"depart_return_id\": \"r\",                    \"origin\": \"SUB\",                    \"destination\": \"CGK\",                    \"departure_date\": \"2019-02-03\",                    \"airlines_booking_id\": null,                    \"issued_date\": null,                    \"status\": \"unprocessed\"                }            ],            \"hotels\": [                {                    \"id\": 14,                    \"checkin\": \"2017-12-21\",                    \"checkout\": \"2017-12-23\",                    \"bed_type\": \"Single\",                    \"hotels_booking_id\": null,                    \"issued_date\": null,                    \"city_details\": {                        \"id\": \"WSASIDSUB\",                        \"city\": \"Surabaya\",                        \"international\": \"0\",                        \"country\": \"Indonesia\"                    },                    \"status\": \"unprocessed\"                }            ],            \"paxes\": [                {                    \"employee_number\": \"APH-00008\",                    \"title\": \"MR\",                    \"first_name\": \"Budi\",                    \"last_name\": \" Santoso, Jr\",                    \"identity_number\": \"0\",                    \"birth_date\": \"1977-03-09\",                    \"position\": \"Information Technology Manager\",                    \"position_group\": \"\",                    \"position_class\": \"\",                    \"work_unit\": \"Information Technology\",                    \"work_location\": \"Kantor Pusat\",                    \"employee_category\": null,                    \"email\": \"employee@mail.example\",                    \"phone\": \"080000000000\"                }            ]        },        {            \"id\": 47,            \"odr_number\": \"TMC\",            \"sppd_number\": \"SPPD-000005\",            \"work_description\": \"test\",            \"branch_office\": \"CGK\",            \"cost_center\": \"CGK\",            \"request_source\": \"AP1\",            \"invoice_number\": \"0\",            \"status\": \"waiting\",            \"created_at\": \"2019-01-09 14:16:34\",            \"updated_at\": \"2019-01-09 14:16:34\",            \"deleted_at\": null,            \"user_processed\": \"n/a\",            \"trip_type\": \"Multitrip\",            \"airlines\": [                {                    \"id\": 47,                    \"depart_return_id\": \"d\",                    \"origin\": \"CGK\",                    \"destination\": \"SUB\",                    \"departure_date\": \"2019-02-01\",                    \"airlines_booking_id\": null,                    \"issued_date\": null,                    \"status\": \"unprocessed\"                },                {                    \"id\": 48,                    \"depart_return_id\": \"d\",                    \"origin\": \"SUB\",                    \"destination\": \"KNO\",                    \"departure_date\": \"2019-02-03\",                    \"airlines_booking_id\": null,                    \"issued_date\": null,                    \"status\": \"unprocessed\"                },                {                    \"id\": 49,                    \"depart_return_id\": \"d\",                    \"origin\": \"KNO\",                    \"destination\": \"CGK\",                    \"departure_date\": \"2019-02-07\",                    \"airlines_booking_id\": null,                    \"issued_date\": null,                    \"status\": \"unprocessed\"                }            ],            \"hotels\": [                {                    \"id\": 15,                    \"checkin\": \"2019-01-01\",                    \"checkout\": \"2019-01-03\",                    \"bed_type\": \"Double\",                    \"hotels_booking_id\": null,                    \"issued_date\": null,                    \"city_details\": {                        \"id\": \"WSASIDSUB\",                        \"city\": \"Surabaya\",                        \"international\": \"0\",                        \"country\": \"Indonesia\"                    },                    \"status\": \"unprocessed\"                },                {                    \"id\": 16,                    \"checkin\": \"2019-01-03\",                    \"checkout\": \"2019-01-07\",                    \"bed_type\": \"Double\",                    \"hotels_booking_id\": null,                    \"issued_date\": null,                    \"city_details\": {                        \"id\": \"WSASIDKNO\",                        \"city\": \"Medan\",                        \"international\": \"0\",                        \"country\": \"Indonesia\"                    },                    \"status\": \"unprocessed\"                }            ],            \"paxes\": [                {                    \"employee_number\": \"AVG-000001\",                    \"title\": \"MR\",                    \"first_name\": \"Robert\",                    \"last_name\": \"Downey Jr\",                    \"identity_number\": \"0\",                    \"birth_date\": \"0000-00-00\",                    \"position\": \"Iron Man\",                    \"position_group\": \"\",                    \"position_class\": \"\",                    \"work_unit\": \"Avengers Team\",                    \"work_location\": \"Kantor Pusat\",                    \"employee_category\": null,                    \"email\": \"employee@mail.example\",                    \"phone\": \"080000000000\"                }            ]        }    ]}");
                // Uses the third sample entry; its trip type decides between the same two branches
                // that OnNavigatedTo takes for real data.
                if (dinas.Details[2].TripType.Equals("Return"))
                {
                    var req = FlightSearchPageViewModel.Clone<SPPDModel.RequestDinasDetail>(dinas.Details[2]);


                    // Same collapse as in OnNavigatedTo: the first leg becomes a round trip whose
                    // return date is the second leg's departure date.
                    req.Airlines = req.Airlines.Select(x => { x.IsRoundTrip = true; x.ReturnDate = req.Airlines[1].DepartureDate; return x; }).Take(1).ToList();
                    RequestDetail = req;
                }
                else
                {
                    RequestDetail = dinas.Details[2];
                }
                

                // Mirrors the end of OnNavigatedTo so the static passenger is populated in the
                // designer too.
                paxes = RequestDetail.Paxes[0];
                paxes.AirlineIds = string.Join(",", RequestDetail.Airlines.Select(x => $"{x.Id}").ToList());
            }
        }

        private DelegateCommand<SPPDModel.DinasAirline> _airlineSelected;
        /// <summary>
        /// Created on first access and cached, so bindings always see the same command instance.
        /// </summary>
        public DelegateCommand<SPPDModel.DinasAirline> OnAirlineSelected =>
            _airlineSelected ?? (_airlineSelected = new DelegateCommand<SPPDModel.DinasAirline>(OnOnAirlineSelectedExecuted));

        /// <summary>
        /// async void because it is a command handler. An exception thrown after the await is not
        /// observed by the caller.
        /// </summary>
        private async void OnOnAirlineSelectedExecuted(SPPDModel.DinasAirline airline)
        {
            Console.WriteLine("AIRLINE SELECTED: " + airline.OriginLabel);

            // Only a one-way leg narrows AirlineIds to its own id and attaches the request's
            // number and work description. For a collapsed round-trip leg, paxes keeps the ids
            // joined in OnNavigatedTo and gets no Flightsppd here.
            if (!airline.IsRoundTrip)
            {
                paxes.AirlineIds = $"{airline.Id}";
                paxes.Flightsppd = new TorvoNex.Models.Flight.FlightSppd()
                {
                    Sppd = RequestDetail.SppdNumber,
                    WorkDesc = RequestDetail.WorkDescription,

                };
            }
            // AirlineCode "*" is passed as is to the search model. A one-way leg sends no return
            // date.
            var search = new SearchDomestic(){ 
                Origin = airline.Origin,
                Destination = airline.Destination,
                AirlineCode = "*",
                DepartDate = airline.DepartureDate.DateTime, 
                ReturnDate = airline.IsRoundTrip ? airline.ReturnDate.DateTime : (DateTime?)null,
                Flight = airline.IsRoundTrip ? FlightModes.RoundTrip : FlightModes.OneWay,
                ClientId = Constants.ClientId,
                Adult = 1,
                Child = 0,
                Infant = 0,
                OrgAir = new TorvoNex.Models.Flight.Airport() {
                    Name = airline.AirOrigin.Name,
                    City = airline.AirOrigin.City,
                    Code = airline.Origin
                },
                DesAir = new TorvoNex.Models.Flight.Airport() {
                    Name = airline.AirDest.Name,
                    City = airline.AirDest.City,
                    Code = airline.Destination
                }
            };
            // The passenger counts are cast from the search model so that the form and the search
            // agree on one adult and no children or infants.
            var navigate = new NavigationParameters();
            navigate.Add(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_PASSENGER, new PassengerForm { Adult = (int)search.Adult, Child = (int)search.Child, Baby = (int)search.Infant });
            navigate.Add(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_MODEL, search);
            navigate.Add(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_DOMESTIC, true);
            // RETURN_FLIGHT_MODE is sent as false, so the result page opens with that mode off,
            // even for a round-trip search.
            navigate.Add(FlightSearchResultViewModel.RETURN_FLIGHT_MODE, false);
            // The route name must match a page registered with Prism's navigation; the parameters
            // above are read there under the FlightSearchPageViewModel and
            // FlightSearchResultViewModel keys.
            await _navigationService.NavigateAsync("FlightSearchResult", navigate);
        }

        private DelegateCommand<SPPDModel.DinasHotel> _hotelSelected;
        /// <summary>
        /// Lazily created and cached like OnAirlineSelected.
        /// </summary>
        public DelegateCommand<SPPDModel.DinasHotel> OnHotelSelected =>
            _hotelSelected ?? (_hotelSelected = new DelegateCommand<SPPDModel.DinasHotel>(OnOnHotelSelectedExecuted));
        
        /// <summary>
        /// Unlike the flight handler, this one does not touch paxes. The hotel search gets only the
        /// city and the stay dates from the request.
        /// </summary>
        private async void OnOnHotelSelectedExecuted(SPPDModel.DinasHotel hotel)
        {
            Console.WriteLine("HOTEL SELECTED: " + hotel.CityDetails.City);
            // The city id and name are copied from the request's city details, and the check-in
            // and check-out dates are passed through unchanged. Occupancy is fixed at one adult in
            // one room.
            var query = new HotelSearchQuery()
            {
                City = new HotelCity() { Id = hotel.CityDetails.Id, City = hotel.CityDetails.City },
                Adult = 1,
                Child = 0,
                Room = 1,
                Checkin = hotel.Checkin,
                Checkout = hotel.Checkout
            };
            // Logs the serialized query to the console before navigating.
            Console.WriteLine("REQ: " + JsonConvert.SerializeObject(query));
            NavigationParameters navigate = new NavigationParameters();
            navigate.Add(HotelSearchResultPageViewModel.HOTEL_QUERY, query);
            await _navigationService.NavigateAsync("HotelSearchResultPage", navigate);
        }

        private SPPDModel.RequestDinasDetail _requestDetail;

        /// <summary>
        /// SetProperty raises PropertyChanged only when the new reference differs, and the page's
        /// lists bind through this property.
        /// </summary>
        public SPPDModel.RequestDinasDetail RequestDetail
        {
            get => _requestDetail;
            set
            {
                SetProperty(ref _requestDetail, value);
            }
        }

        /// <summary>
        /// Nothing to save when leaving, since paxes must stay filled while the booking pages
        /// opened from here are in use.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Prism calls this when the page is removed, so the next request starts with no passenger.
        /// </summary>
        public void Destroy()
        {
            paxes = null;
        }

        /// <summary>
        /// Runs on every navigation to this page, including a return from the booking pages. When
        /// no SPPD_DETAIL value is passed, RequestDetail keeps its earlier value and only paxes is
        /// reset below.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var detail = parameters.GetValue<SPPDModel.RequestDinasDetail>(SPPD_DETAIL);
            if (detail != null)
            {
                // The trip type is compared case-sensitively with "Return". Any other value, such
                // as a multi-leg trip, is shown as received.
                if (detail.TripType.Equals("Return"))
                {
                    // The clone is edited instead of the received detail, so the caller's object
                    // keeps all its legs.
                    var req = FlightSearchPageViewModel.Clone<SPPDModel.RequestDinasDetail>(detail);
                    // The request needs at least two legs here. Take(1) makes Select run for the
                    // first leg only, so only that leg is marked as a round trip. Its ReturnDate
                    // is read from the second leg of the list as it was before the assignment.
                    // Example: legs CGK→SUB and SUB→CGK become one CGK→SUB round trip whose return
                    // date is the SUB→CGK departure date.
                    req.Airlines = req.Airlines.Select(x => { x.IsRoundTrip = true; x.ReturnDate = req.Airlines[1].DepartureDate; return x; }).Take(1).ToList();
                    RequestDetail = req;
                }
                else   
                {
                    RequestDetail = detail;
                }
            }

            // Needs RequestDetail to be set by now, either above or on an earlier visit, and to
            // hold at least one passenger. Only the first passenger is used.
            paxes = RequestDetail.Paxes[0];
            // Joins the ids of the legs on show into a comma list. Legs 47, 48 and 49 give
            // "47,48,49", and a collapsed return trip gives just its first leg's id.
            // OnOnAirlineSelectedExecuted later narrows this to a single id for a one-way pick.
            paxes.AirlineIds = string.Join(",", RequestDetail.Airlines.Select(x => $"{x.Id}").ToList());
        }
    }
}
