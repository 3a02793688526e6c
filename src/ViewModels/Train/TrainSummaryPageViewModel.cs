/*
 * Summary step of a train booking. On first arrival it takes the search query, the one or two
 * chosen fares and the passenger counts. It sums the fares and creates one blank traveller per
 * passenger: adults first, then children, then infants. Travellers are edited in a modal
 * TrainTravelerFiller, which writes back through UpdateTravelerView. Seats come from
 * SeatSelectorPage, and the traveller list it returns replaces the current one. Issuing flattens
 * the query and the travellers into one string dictionary and posts it. On success it opens the
 * ticket detail page with the returned transaction id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Models.Flight;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Views.Train;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Train
{
    /// <summary>
    /// The booking summary: the chosen legs and their price, one traveller per passenger searched
    /// (each filled in on TrainTravelerFiller), the seats (SeatSelectorPage) and the issue, which
    /// charges the deposit and opens the ticket.
    /// </summary>
    public class TrainSummaryPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>Keys of the arrival from the results: the PassengerForm and the departure and return TrainFare.</summary>
        public static readonly string TICKET_PASSENGER_PARAM = "train.ticket.passenger";
        public static readonly string TICKET_DEPART_PARAM = "train.ticket.depart";
        public static readonly string TICKET_RETURN_PARAM = "train.ticket.return";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        private TrainScheduleQuery _query;
        private List<TrainFare> _legs;
        private ObservableCollection<FlightTraveler> _travelers;
        private double _totalPrice;
        private bool _isBusy;
        private string _loadingTitle;
        private DelegateCommand<FlightTraveler> _travelerClicked;
        private DelegateCommand _selectSeatAction;
        private DelegateCommand _issuedClickedAction;

        public TrainSummaryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public List<TrainFare> Legs { get => _legs; set => SetProperty(ref _legs, value); }
        public ObservableCollection<FlightTraveler> Travelers { get => _travelers; set => SetProperty(ref _travelers, value); }
        public double TotalPrice { get => _totalPrice; set => SetProperty(ref _totalPrice, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public string LoadingTitle { get => _loadingTitle; set => SetProperty(ref _loadingTitle, value); }

        /// <summary>Called by TrainTravelerFillerViewModel with the saved copy of the traveller at this index.</summary>
        public void UpdateTravelerView(FlightTraveler traveler, int index)
        {
            // Replacing by index raises the collection's replace notification, so the row redraws
            // with the saved copy.
            Travelers[index] = traveler;
        }

        public DelegateCommand<FlightTraveler> TravelerClicked =>
            _travelerClicked ?? (_travelerClicked = new DelegateCommand<FlightTraveler>(OnTravelerClicked));

        async void OnTravelerClicked(FlightTraveler traveler)
        {
            // Opened on the Xamarin modal stack instead of through Prism. It receives this view
            // model and the traveller's position so the filler can call UpdateTravelerView.
            await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new TrainTravelerFiller(traveler, this, Travelers.IndexOf(traveler))));
        }

        public DelegateCommand SelectSeatAction =>
            _selectSeatAction ?? (_selectSeatAction = new DelegateCommand(OnSelectSeatAction));

        async void OnSelectSeatAction()
        {
            var parameters = new NavigationParameters
            {
                { SeatSelectorPageViewModel.SEAT_SELECTOR_DATA, new SeatSelectorData { Travelers = Travelers.ToList() } },
                { TrainSearchResultViewModel.SEARCH_QUERY, _query }
            };
            await _navigationService.NavigateAsync("SeatSelectorPage", parameters);
        }

        public DelegateCommand IssuedClickedAction =>
            _issuedClickedAction ?? (_issuedClickedAction = new DelegateCommand(OnIssuedClicked));

        /// <summary>
        /// Sends the query's keys (trip "O"/"R", dates yyyy-MM-dd, counts, selected ids) and per
        /// passenger n (from 1) name_n, type_n, identity_number_n, phone_n and seat_n.
        /// </summary>
        async void OnIssuedClicked()
        {
            // Only names are checked. An empty or null name on any traveller stops the issue.
            if (Travelers.Any(x => string.IsNullOrEmpty(x.Name)))
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon lengkapi data semua penumpang", "OK");
                return;
            }

            // Only the query's top-level values that are not objects are kept, each converted to a
            // string. Nested objects are dropped.
            var body = JObject.FromObject(_query).Properties().Where(x => x.Value.Type != JTokenType.Object)
                .ToDictionary(x => x.Name, x => x.Value.ToString());
            for (int i = 0; i < Travelers.Count; i++)
            {
                var traveler = Travelers[i];
                // Keys count from 1. With two adults and a child, the child's fields are name_3,
                // type_3 "chd" and so on.
                var n = i + 1;
                body["name_" + n] = traveler.Name;
                body["type_" + n] = traveler.Age == FlightTraveler.Ages.Adult ? "adt" : traveler.Age == FlightTraveler.Ages.Child ? "chd" : "inf";
                body["identity_number_" + n] = traveler.Uid;
                body["phone_" + n] = traveler.Phone;
                // This is the TrainSeatId the seat selector set, in wagon code, wagon number, seat
                // label form.
                body["seat_" + n] = traveler.TrainSeatId;
            }

            LoadingTitle = "Memproses Tiket";
            IsBusy = true;
            try
            {
                var res = await _api.TrainBookingIssued(body, Constants.Authorization, CancellationToken.None);
                // Busy is cleared before the status check, so the error alert and the navigation
                // both run with IsBusy already false.
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                await _navigationService.NavigateAsync("TrainTicketDetailPage", new NavigationParameters
                {
                    { TrainTicketDetailPageViewModel.TRAIN_TRANS_ID, res.Details.Id }
                });
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memproses tiket. " + e.Message, "OK");
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Back from the seat selector: the travellers with their seats.
            if (parameters.GetValue<SeatSelectorData>(SeatSelectorPageViewModel.SEAT_SELECTOR_DATA) is SeatSelectorData seats && seats.IsReturnData)
            {
                Travelers = new ObservableCollection<FlightTraveler>(seats.Travelers);
                return;
            }
            // Without passenger data, the page keeps everything it already has.
            if (!parameters.ContainsKey(TICKET_PASSENGER_PARAM))
            {
                return;
            }

            _query = parameters.GetValue<TrainScheduleQuery>(TrainSearchResultViewModel.SEARCH_QUERY);
            var depart = parameters.GetValue<TrainFare>(TICKET_DEPART_PARAM);
            var ret = parameters.GetValue<TrainFare>(TICKET_RETURN_PARAM);
            // A missing return fare means a one-way trip with a single leg.
            Legs = ret == null ? new List<TrainFare> { depart } : new List<TrainFare> { depart, ret };
            // For example, fares of 150000 and 200000 give a TotalPrice of 350000.
            TotalPrice = Legs.Sum(x => x.TotalFare);

            // Index counts within the age group: "Dewasa 1", "Dewasa 2", "Anak 1"...
            var passenger = parameters.GetValue<PassengerForm>(TICKET_PASSENGER_PARAM);
            var travelers = new ObservableCollection<FlightTraveler>();
            foreach (var (age, count) in new[] { (FlightTraveler.Ages.Adult, passenger.Adult), (FlightTraveler.Ages.Child, passenger.Child), (FlightTraveler.Ages.Infant, passenger.Baby) })
            {
                for (int i = 0; i < count; i++)
                {
                    // Id runs across all groups, while Index restarts for each group. Two adults,
                    // one child and one infant give Ids 0 to 3 and Indexes 0, 1, 0, 0.
                    travelers.Add(new FlightTraveler { Id = travelers.Count, Age = age, Index = i });
                }
            }
            Travelers = travelers;
        }
    }
}
