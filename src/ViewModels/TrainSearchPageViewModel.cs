/*
 * Holds the train search form: origin and destination stations, departure and return dates, the
 * round-trip flag and passenger counts. Station and date fields are filled by navigating to
 * selector pages, passing which field is being edited. OnNavigatedTo routes the returned value
 * back to the right property. IsReversed swaps the roles of the two stations without moving the
 * station objects; both OnNavigatedTo and TrainSearchSubmitCommand read the stations through it.
 * Submitting builds a TrainScheduleQuery and passes it, with the passenger counts, to the result
 * page.
 */
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Models.Train;
using TorvoNex.Utils;
using TorvoNex.ViewModels.Flight;
using TorvoNex.ViewModels.Train;
using System;
using Xamarin.Forms;
using static TorvoNex.ViewModels.Flight.FlightSearchPageViewModel;
using static TorvoNex.Services.Constants;
using Prism.Navigation.Xaml;

namespace TorvoNex.ViewModels
{
    public class TrainSearchPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Each label key carries which field was edited, and the matching data key carries the
        /// picked station or date.
        /// </summary>
        public static string STATION_TYPE_LABEL = "type_station";
        public static string STATION_TYPE_DATA = "station";

        public static string DATE_TYPE_LABEL = "type_date";
        public static string DATE_TYPE_DATA = "date";

        /// <summary>
        /// OnNavigatedTo treats "1" as the first field and any other value as the second.
        /// </summary>
        public static string FORM_PARAMETER_FIRST = "1";
        public static string FORM_PARAMETER_SECOND = "2";

        public static string FORM_TRAIN_PARAMETER_PASSENGER = "train_passanger";
        public static string FORM_TRAIN_PARAMETER_TICKET = "train_ticket";

        private DelegateCommand<string> _selectStationCommand;
        private DelegateCommand<string> _calendarSelection;
        private DelegateCommand _switchStation;
        private DelegateCommand _trainSearchSubmit;
        private DelegateCommand _purcaseHistoryAction;

        private bool _isRoundTrip;
        private TrainStation _fromStation;
        /// <summary>
        /// When true, DestStation acts as the origin and FromStation as the destination.
        /// </summary>
        private bool _isReversed;
        private TrainStation _destStation;

        private DateTime _deptDate;
        private DateTime _retDate;

        private PassengerForm _passenger;
        private PassengerForm _passengerPop;

        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        /// <summary>
        /// Defaults to Gambir to Bandung, departing tomorrow, with one adult. Passenger and
        /// PassengerPop get separate PassengerForm instances.
        /// </summary>
        public TrainSearchPageViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            FromStation = new TrainStation
            {
                StationName = "Gambir",
                StationCode = "GMR",
                BusinessLat = -6.174465,
                BusinessLong = 106.822745,
                CityName = "Jakarta"

            };

            DestStation = new TrainStation
            {
                StationName = "Bandung",
                StationCode = "BD",
                BusinessLat = -6.917464,
                BusinessLong = 107.619123,
                CityName = "Bandung"
            };

            // The return date starts three days after departure. Both dates keep the current time
            // of day.
            DeptDate = DateTime.Now.AddDays(1);
            RetDate = DateTime.Now.AddDays(4);


            Passenger = new PassengerForm
            {
                Adult = 1,
                Child = 0,
                Baby = 0,
            };

            PassengerPop = new PassengerForm
            {
                Adult = 1,
                Child = 0,
                Baby = 0,
            };

        }

        public DelegateCommand<string> SelectStationCommand =>
                   _selectStationCommand ?? (_selectStationCommand = new DelegateCommand<string>(SelectStationCommandCommand));

        /// <summary>
        /// The argument ("1" or "2") names the field being edited. OnNavigatedTo later reads it
        /// back beside STATION_TYPE_DATA.
        /// </summary>
        void SelectStationCommandCommand(string args)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add(STATION_TYPE_LABEL, args);
            _navigationService.NavigateAsync("StationSelectionPage", parameters);
        }


        public DelegateCommand<string> CalendarSelection =>
                   _calendarSelection ?? (_calendarSelection = new DelegateCommand<string>(ExecuteCalendarSelection));

        void ExecuteCalendarSelection(String type)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add(DATE_TYPE_LABEL, type);
            _navigationService.NavigateAsync("CalendarSelectorPage", parameters);
        }

        public DelegateCommand SwitchStation =>
                   _switchStation ?? (_switchStation = new DelegateCommand(ExecuteSwitchStation));

        /// <summary>
        /// Only flips the flag; FromStation and DestStation keep their objects. The change takes
        /// effect through the IsReversed checks in OnNavigatedTo and in the submit.
        /// </summary>
        void ExecuteSwitchStation()
        {
            IsReversed = !IsReversed;
        }


        public DelegateCommand TrainSearchSubmit =>
                   _trainSearchSubmit ?? (_trainSearchSubmit = new DelegateCommand(TrainSearchSubmitCommand));

        void TrainSearchSubmitCommand()
        {
            NavigationParameters parameters = new NavigationParameters();
            var queries = new TrainScheduleQuery()
            {
                Org = IsReversed ? DestStation.StationCode : FromStation.StationCode,
                Des = IsReversed ? FromStation.StationCode : DestStation.StationCode,
                ClientId = ClientId,
                Trip = IsRoundTrip ? TripModes.RoundTrip : TripModes.OneWay,
                Adt = Passenger.Adult,
                Chd = Passenger.Child,
                Inf = Passenger.Baby,
                TglDep = DeptDate,
                OriginStation = IsReversed ? DestStation : FromStation,
                DestinationStation = IsReversed ? FromStation : DestStation
            };

            // Only round trips send a return date; one-way queries leave TglRet unset.
            if (IsRoundTrip)
            {
                queries.TglRet = RetDate;
            }

            // The same Passenger instance the form binds to is passed on.
            parameters.Add(TrainSummaryPageViewModel.TICKET_PASSENGER_PARAM, Passenger);
            parameters.Add(TrainSearchResultViewModel.SEARCH_QUERY, queries);

            System.Console.WriteLine("TRAIN QUERY: " + JsonConvert.SerializeObject(queries));

            _navigationService.NavigateAsync("TrainSearchResult", parameters);
        }


        public DelegateCommand PurcaseHistoryAction =>
                   _purcaseHistoryAction ?? (_purcaseHistoryAction = new DelegateCommand(OnPurcaseHistoryActionExecuted));

        async void OnPurcaseHistoryActionExecuted()
        {
            await _navigationService.NavigateAsync("TrainReportPage");
        }

        public bool IsRoundTrip
        {
            get { return _isRoundTrip; }
            set { SetProperty(ref _isRoundTrip, value); }
        }

        public TrainStation FromStation
        {
            get { return _fromStation; }
            set { SetProperty(ref _fromStation, value); }
        }

        public bool IsReversed
        {
            get { return _isReversed; }
            set { SetProperty(ref _isReversed, value); }
        }

        public TrainStation DestStation
        {
            get { return _destStation; }
            set { SetProperty(ref _destStation, value); }
        }


        public DateTime DeptDate
        {
            get { return _deptDate; }
            set { SetProperty(ref _deptDate, value); }
        }

        public DateTime RetDate
        {
            get { return _retDate; }
            set { SetProperty(ref _retDate, value); }
        }

        public PassengerForm Passenger
        {
            get { return _passenger; }
            set { SetProperty(ref _passenger, value); }
        }

        public PassengerForm PassengerPop
        {
            get { return _passengerPop; }
            set { SetProperty(ref _passengerPop, value); }
        }


        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Handles values returned from the station and date selectors. When STATION_TYPE_LABEL is
        /// present, the date keys are not looked at.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(STATION_TYPE_LABEL))
            {
                // Field "1" is always the current origin. Unreversed, it writes FromStation;
                // reversed, it writes DestStation. For example, with IsReversed true, picking
                // station X for field "1" sets DestStation to X, and the submit then sends Org X.
                // The cast needs a TrainStation under STATION_TYPE_DATA.
                if (parameters[STATION_TYPE_LABEL].Equals(FORM_PARAMETER_FIRST))
                {
                    if (IsReversed == false)
                    {
                        FromStation = (TrainStation)parameters[STATION_TYPE_DATA];
                    }
                    else
                    {
                        DestStation = (TrainStation)parameters[STATION_TYPE_DATA];
                    }
                }
                else
                {
                    if (IsReversed == false)
                    {
                        DestStation = (TrainStation)parameters[STATION_TYPE_DATA];
                    }
                    else
                    {
                        FromStation = (TrainStation)parameters[STATION_TYPE_DATA];
                    }
                }
            }
            else if (parameters.ContainsKey(DATE_TYPE_LABEL))
            {
                // The cast needs a DateTime under DATE_TYPE_DATA.
                var date = (DateTime)parameters[DATE_TYPE_DATA];
                if (parameters[DATE_TYPE_LABEL].Equals(FORM_PARAMETER_FIRST))
                {
                    DeptDate = date;

                    // The comparison includes the time of day. A departure on or after the current
                    // return date pushes the return to three days after the departure. For
                    // example, if departure moves to 5 days ahead while return is 4 days ahead,
                    // return becomes 8 days ahead.
                    if (DeptDate.CompareTo(RetDate) >= 0)
                    {
                        RetDate = DeptDate.AddDays(3);
                    }

                }
                else
                {
                    // A picked return date is stored as given, without comparing it to DeptDate.
                    RetDate = date;
                }
            }
        }
    }
}
