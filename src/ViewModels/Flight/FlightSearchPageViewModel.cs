using System;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.Models.Flight;
using TorvoNex.Resources;
using TorvoNex.Services;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// Flight search form. It starts on the domestic tab with Jakarta (CGK) to Denpasar (DPS),
    /// departure tomorrow, return in 4 days (used only for a round trip) and 1 adult. The search
    /// opens "FlightSearchResult" with the passenger form, the query model (SearchDomestic or
    /// SearchIntl) and the domestic flag.
    /// </summary>
    public class FlightSearchPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Keys of the calendar round trip. CalendarSelectorPageViewModel reads and writes them, and
        /// the train search uses the same strings, so both forms understand the calendar's reply:
        /// the label is "1" (departure) or "2" (return) and the data a DateTime.
        /// </summary>
        public static readonly string DATE_TYPE_LABEL = "type_date";
        public static readonly string DATE_TYPE_DATA = "date";

        /// <summary>
        /// Keys of the airport selection round trip ("AirportSelectionPage"). The page is opened
        /// with the field ("1" upper, "2" lower) under AIRPORT_TYPE_LABEL and the tab under
        /// AIRPORT_TYPE_DOMESTIC (bool), and must go back with the same label and the chosen
        /// Airport under AIRPORT_TYPE_DATA.
        /// </summary>
        public static readonly string AIRPORT_TYPE_LABEL = "type_airport";
        public static readonly string AIRPORT_TYPE_DATA = "airport";
        public static readonly string AIRPORT_TYPE_DOMESTIC = "airport_domestic";

        /// <summary>
        /// Which form field a selection page was opened for: "1" is the upper field, any other
        /// value the lower one.
        /// </summary>
        public static readonly string FORM_PARAMETER_FIRST = "1";
        public static readonly string FORM_PARAMETER_SECOND = "2";

        /// <summary>
        /// Keys read by FlightSearchResultViewModel: the PassengerForm, the query (SearchDomestic
        /// when DOMESTIC is true, else SearchIntl), the domestic flag, and in return mode the
        /// chosen outbound FlightTicket.
        /// </summary>
        public static readonly string FORM_FLIGHT_PARAMETER_PASSENGER = "flight_passanger";
        public static readonly string FORM_FLIGHT_PARAMETER_MODEL = "flight_model";
        public static readonly string FORM_FLIGHT_PARAMETER_DOMESTIC = "flight_domestic";
        public static readonly string FORM_FLIGHT_PARAMETER_DEPART = "flight_depart";

        /// <summary>
        /// Adults and children together may not exceed this; FlightSearchPage's steppers use the
        /// same cap.
        /// </summary>
        internal const int MaxSeatedPassengers = 7;

        static readonly JsonSerializerSettings CloneSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            // Collections created by constructors or initializers are replaced, not appended to.
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>
        /// Deep copy through a JSON round trip, so the copy follows the type's JSON mapping:
        /// members with [JsonIgnore] (e.g. SearchIntl.OrgAir/DesAir) come back empty and dates
        /// with a date-only converter lose their time of day. Null gives default(T).
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (source == null)
            {
                return default(T);
            }

            var json = JsonConvert.SerializeObject(source, CloneSettings);
            return JsonConvert.DeserializeObject<T>(json, CloneSettings);
        }

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        private bool _isDomestic = true;
        private Airport _fromAirport;
        private Airport _destAirport;
        // The pair of the tab not shown; a tab switch swaps it with the current pair.
        private Airport _otherFromAirport;
        private Airport _otherDestAirport;
        private bool _isReversed;

        private bool _isRoundTrip;
        private DateTime _deptDate;
        private DateTime _retDate;

        private PassengerForm _passenger;
        private PassengerForm _passengerPop;

        private DelegateCommand<string> _domesticSwitcher;
        private DelegateCommand<string> _selectAirportCommand;
        private DelegateCommand _switchFlight;
        private DelegateCommand<string> _calendarSelection;
        private DelegateCommand<string> _pulangSwitcher;
        private DelegateCommand _showPassengerPop;
        private DelegateCommand _flightSearchSubmit;

        public FlightSearchPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            FromAirport = new Airport
            {
                Code = "CGK",
                City = "Jakarta",
                Name = "Soekarno-Hatta International Airport",
                Country = "Indonesia",
                Latitude = -6.125567,
                Longitude = 106.655897
            };
            DestAirport = new Airport
            {
                Code = "DPS",
                City = "Denpasar",
                Name = "I Gusti Ngurah Rai International Airport",
                Country = "Indonesia",
                Latitude = -8.748169,
                Longitude = 115.167172
            };
            _otherFromAirport = Clone(FromAirport);
            _otherDestAirport = new Airport
            {
                Code = "SIN",
                City = "Singapore",
                Name = "Changi International Airport",
                Country = "Singapore",
                Latitude = 1.350189,
                Longitude = 103.994433
            };

            DeptDate = DateTime.Today.AddDays(1);
            RetDate = DateTime.Today.AddDays(4);

            // Two separate instances: the popup's steppers edit PassengerPop, and the page copies
            // it into Passenger (what the search sends) only when the popup is confirmed.
            Passenger = new PassengerForm { Adult = 1, Child = 0, Baby = 0 };
            PassengerPop = new PassengerForm { Adult = 1, Child = 0, Baby = 0 };
        }

        #region Properties

        /// <summary>
        /// True on the domestic tab (SearchDomestic, per-airline search), false on the
        /// international one (SearchIntl).
        /// </summary>
        public bool IsDomestic
        {
            get => _isDomestic;
            set => SetProperty(ref _isDomestic, value);
        }

        /// <summary>
        /// Shown in the upper field while IsReversed is false, in the lower one otherwise.
        /// </summary>
        public Airport FromAirport
        {
            get => _fromAirport;
            set => SetProperty(ref _fromAirport, value);
        }

        public Airport DestAirport
        {
            get => _destAirport;
            set => SetProperty(ref _destAirport, value);
        }

        /// <summary>
        /// Set while the page shows the two airports swapped (the page animates the swap itself);
        /// the search then flies from DestAirport to FromAirport.
        /// </summary>
        public bool IsReversed
        {
            get => _isReversed;
            set => SetProperty(ref _isReversed, value);
        }

        public bool IsRoundTrip
        {
            get => _isRoundTrip;
            set => SetProperty(ref _isRoundTrip, value);
        }

        public DateTime DeptDate
        {
            get => _deptDate;
            set => SetProperty(ref _deptDate, value);
        }

        public DateTime RetDate
        {
            get => _retDate;
            set => SetProperty(ref _retDate, value);
        }

        /// <summary>
        /// The confirmed passengers, sent with the search.
        /// </summary>
        public PassengerForm Passenger
        {
            get => _passenger;
            set => SetProperty(ref _passenger, value);
        }

        /// <summary>
        /// The copy edited in the passenger popup.
        /// </summary>
        public PassengerForm PassengerPop
        {
            get => _passengerPop;
            set => SetProperty(ref _passengerPop, value);
        }

        /// <summary>
        /// The airports the search flies from and to, after the swap.
        /// </summary>
        private Airport OriginAirport => IsReversed ? DestAirport : FromAirport;
        private Airport DestinationAirport => IsReversed ? FromAirport : DestAirport;

        #endregion Properties

        #region Commands

        /// <summary>
        /// Tab switch, with "True" for domestic and "False" for international. Each tab keeps its
        /// own pair of airports, so switching back restores the pair chosen there.
        /// </summary>
        public DelegateCommand<string> DomesticSwitcher =>
            _domesticSwitcher ?? (_domesticSwitcher = new DelegateCommand<string>(ExecuteDomesticSwitcher));

        void ExecuteDomesticSwitcher(string value)
        {
            var domestic = !bool.TryParse(value, out var parsed) || parsed;
            if (domestic == IsDomestic)
            {
                return;
            }

            var from = FromAirport;
            var dest = DestAirport;
            FromAirport = _otherFromAirport;
            DestAirport = _otherDestAirport;
            _otherFromAirport = from;
            _otherDestAirport = dest;
            IsDomestic = domestic;
        }

        /// <summary>
        /// Opens the airport list for the upper ("1") or lower ("2") field. The answer arrives in
        /// OnNavigatedTo.
        /// </summary>
        public DelegateCommand<string> SelectAirportCommand =>
            _selectAirportCommand ?? (_selectAirportCommand = new DelegateCommand<string>(ExecuteSelectAirport));

        async void ExecuteSelectAirport(string field)
        {
            var parameters = new NavigationParameters();
            parameters.Add(AIRPORT_TYPE_LABEL, FORM_PARAMETER_FIRST.Equals(field) ? FORM_PARAMETER_FIRST : FORM_PARAMETER_SECOND);
            parameters.Add(AIRPORT_TYPE_DOMESTIC, IsDomestic);
            var result = await _navigationService.NavigateAsync("AirportSelectionPage", parameters);
            if (result != null && !result.Success)
            {
                Console.WriteLine("AirportSelectionPage: " + result.Exception?.Message);
            }
        }

        /// <summary>
        /// Swaps origin and destination by flipping IsReversed; the page moves the two fields.
        /// </summary>
        public DelegateCommand SwitchFlight =>
            _switchFlight ?? (_switchFlight = new DelegateCommand(ExecuteSwitchFlight));

        void ExecuteSwitchFlight()
        {
            IsReversed = !IsReversed;
        }

        /// <summary>
        /// Opens the calendar for the departure ("1") or return ("2") date. The answer arrives in
        /// OnNavigatedTo.
        /// </summary>
        public DelegateCommand<string> CalendarSelection =>
            _calendarSelection ?? (_calendarSelection = new DelegateCommand<string>(ExecuteCalendarSelection));

        async void ExecuteCalendarSelection(string type)
        {
            var parameters = new NavigationParameters();
            parameters.Add(DATE_TYPE_LABEL, FORM_PARAMETER_FIRST.Equals(type) ? FORM_PARAMETER_FIRST : FORM_PARAMETER_SECOND);
            var result = await _navigationService.NavigateAsync("CalendarSelectorPage", parameters);
            if (result != null && !result.Success)
            {
                Console.WriteLine("CalendarSelectorPage: " + result.Exception?.Message);
            }
        }

        /// <summary>
        /// Round-trip switch: "True" turns the return leg on, anything else off. A return date
        /// before the departure is moved to 3 days after it.
        /// </summary>
        public DelegateCommand<string> PulangSwitcher =>
            _pulangSwitcher ?? (_pulangSwitcher = new DelegateCommand<string>(ExecutePulangSwitcher));

        void ExecutePulangSwitcher(string value)
        {
            IsRoundTrip = bool.TryParse(value, out var on) && on;
            if (IsRoundTrip && RetDate.Date < DeptDate.Date)
            {
                RetDate = DeptDate.AddDays(3);
            }
        }

        /// <summary>
        /// Asks the page to open the passenger popup ("showpop", with the popup's copy).
        /// </summary>
        public DelegateCommand ShowPassengerPop =>
            _showPassengerPop ?? (_showPassengerPop = new DelegateCommand(ExecuteShowPassengerPop));

        void ExecuteShowPassengerPop()
        {
            MessagingCenter.Send<FlightSearchPageViewModel, PassengerForm>(this, "showpop", PassengerPop);
        }

        public DelegateCommand FlightSearchSubmit =>
            _flightSearchSubmit ?? (_flightSearchSubmit = new DelegateCommand(ExecuteFlightSearchSubmit));

        /// <summary>
        /// Checks the form, then opens "FlightSearchResult" with a copy of the passengers, the
        /// query and the domestic flag. The return date is sent only for a round trip.
        /// </summary>
        async void ExecuteFlightSearchSubmit()
        {
            var error = Validate();
            if (error != null)
            {
                await _dialogService.DisplayAlertAsync(AppResource.ErrorTitle, error, "OK");
                return;
            }

            var origin = OriginAirport;
            var destination = DestinationAirport;
            var mode = IsRoundTrip ? FlightModes.RoundTrip : FlightModes.OneWay;
            DateTime? returnDate = IsRoundTrip ? RetDate.Date : (DateTime?)null;

            var parameters = new NavigationParameters();
            parameters.Add(FORM_FLIGHT_PARAMETER_PASSENGER, Clone(Passenger));
            if (IsDomestic)
            {
                // AirlineCode is left empty: the result page searches once per airline code.
                var query = new SearchDomestic
                {
                    ClientId = Constants.ClientId,
                    Origin = origin.Code,
                    Destination = destination.Code,
                    OrgAir = Clone(origin),
                    DesAir = Clone(destination),
                    Flight = mode,
                    DepartDate = DeptDate.Date,
                    ReturnDate = returnDate,
                    Adult = Passenger.Adult,
                    Child = Passenger.Child,
                    Infant = Passenger.Baby
                };
                parameters.Add(FORM_FLIGHT_PARAMETER_MODEL, query);
                Console.WriteLine("FLIGHT QUERY DOM: " + JsonConvert.SerializeObject(query));
            }
            else
            {
                var query = new SearchIntl
                {
                    ClientId = Constants.ClientId,
                    Origin = origin.Code,
                    Destination = destination.Code,
                    OrgAir = Clone(origin),
                    DesAir = Clone(destination),
                    Flight = mode,
                    DepartDate = DeptDate.Date,
                    ReturnDate = returnDate,
                    Adult = Passenger.Adult,
                    Child = Passenger.Child,
                    Infant = Passenger.Baby
                };
                parameters.Add(FORM_FLIGHT_PARAMETER_MODEL, query);
                Console.WriteLine("FLIGHT QUERY INTL: " + JsonConvert.SerializeObject(query));
            }
            parameters.Add(FORM_FLIGHT_PARAMETER_DOMESTIC, IsDomestic);

            var result = await _navigationService.NavigateAsync("FlightSearchResult", parameters);
            if (result != null && !result.Success)
            {
                Console.WriteLine("FlightSearchResult: " + result.Exception?.Message);
            }
        }

        /// <summary>
        /// The message for the first problem of the form, or null when it can be searched. The
        /// calendar, OnNavigatedTo and the steppers keep the dates and each count in range.
        /// </summary>
        string Validate()
        {
            if (string.Equals(OriginAirport.Code.Trim(), DestinationAirport.Code.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return "Bandara asal dan bandara tujuan tidak boleh sama.";
            }
            if (Passenger.Adult + Passenger.Child > MaxSeatedPassengers)
            {
                return "Jumlah penumpang dewasa dan anak maksimal " + MaxSeatedPassengers + " orang.";
            }
            return null;
        }

        #endregion Commands

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Takes the reply of the airport list or the calendar. An airport for the upper field
        /// goes to FromAirport unless the fields are swapped. A departure date after the return
        /// date moves the return to 3 days after the departure; a return date before the
        /// departure is refused.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters == null)
            {
                return;
            }

            if (parameters.ContainsKey(AIRPORT_TYPE_LABEL))
            {
                var airport = parameters.GetValue<Airport>(AIRPORT_TYPE_DATA);
                if (airport == null)
                {
                    return;
                }

                var upper = FORM_PARAMETER_FIRST.Equals(parameters.GetValue<string>(AIRPORT_TYPE_LABEL));
                if (upper != IsReversed)
                {
                    FromAirport = airport;
                }
                else
                {
                    DestAirport = airport;
                }
            }
            else if (parameters.ContainsKey(DATE_TYPE_LABEL) && parameters.ContainsKey(DATE_TYPE_DATA))
            {
                var date = parameters.GetValue<DateTime>(DATE_TYPE_DATA);
                if (date == default(DateTime))
                {
                    return;
                }

                if (FORM_PARAMETER_FIRST.Equals(parameters.GetValue<string>(DATE_TYPE_LABEL)))
                {
                    DeptDate = date;
                    if (RetDate.Date < DeptDate.Date)
                    {
                        RetDate = DeptDate.AddDays(3);
                    }
                }
                else if (date.Date < DeptDate.Date)
                {
                    _dialogService.DisplayAlertAsync(AppResource.ErrorTitle, "Tanggal pulang tidak boleh sebelum tanggal berangkat.", "OK");
                }
                else
                {
                    RetDate = date;
                }
            }
        }
    }
}
