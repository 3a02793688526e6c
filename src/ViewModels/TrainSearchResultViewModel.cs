/*
 * Runs the train schedule search for the query received through navigation and shows the results
 * as fare rows for the user to pick from. OnNavigatedTo stores the query and passenger form.
 * SearchSchedule then fetches departure and return schedules in one call, flattens both with
 * Fares, shows the departure rows and keeps the return rows in _returnFares. Picks go through
 * OnTrainTicketSelectedExecuted: on a round trip the first pick is held in _departFare and the
 * return rows replace the list. The final pick writes the fare ids into SearchQueryBak and
 * navigates to the summary. SortAction reorders whichever rows are on screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Resources;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.ViewModels.Train;

namespace TorvoNex.ViewModels
{
    /// <summary>
    /// The train results: one row per fare (class) of each train. On a round trip the first pick is
    /// the departure (SelectedIDDep), then the return fares are shown and the second pick gives
    /// SelectedIDRet; the last pick opens "TrainSummaryPage".
    /// </summary>
    public class TrainSearchResultViewModel : BindableBase, INavigatedAware
    {
        /// <summary>The TrainScheduleQuery searched; also handed on to the summary.</summary>
        public static readonly string SEARCH_QUERY = "train.search.query";

        /// <summary>The running search; the page cancels it when it disappears.</summary>
        public CancellationTokenSource _ct;

        /// <summary>
        /// Shown in this order in the sort action sheet; the picked index chooses the case in
        /// OnSortActionExecuted, so the two must stay aligned.
        /// </summary>
        static readonly string[] SortNames = { AppResource.SortByLowerPrice, AppResource.SortByHigherPrice, "Berangkat Paling Awal", "Berangkat Paling Akhir" };

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        /// <summary>
        /// Passed unchanged from the incoming navigation to the summary page.
        /// </summary>
        private PassengerForm _passenger;
        /// <summary>
        /// Null until the first pick of a round trip; once it is set, every later pick is treated
        /// as the return fare.
        /// </summary>
        private TrainFare _departFare;
        /// <summary>
        /// Built together with the departure rows but shown only after the departure pick; an empty
        /// list when Schedules.Return is null.
        /// </summary>
        private List<TrainFare> _returnFares;

        private string _title = "...";
        private bool _isBusy = true;
        private string _headerLabel;
        private TrainScheduleQuery _searchQueryBak;
        private ObservableCollection<TrainFare> _trainTickets;
        private DelegateCommand _sortAction;
        private DelegateCommand<TrainFare> _onTrainTicketSelected;

        public TrainSearchResultViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public string HeaderLabel { get => _headerLabel; set => SetProperty(ref _headerLabel, value); }
        public TrainScheduleQuery SearchQueryBak { get => _searchQueryBak; set => SetProperty(ref _searchQueryBak, value); }
        public ObservableCollection<TrainFare> TrainTickets { get => _trainTickets; set => SetProperty(ref _trainTickets, value); }

        /// <summary>The fares of the trains as rows, each carrying its train's number, name, stations and times.</summary>
        static List<TrainFare> Fares(List<TrainDeparture> trains)
        {
            // A null list yields no rows. Each fare object is updated in place with its train's
            // fields, so two trains with 3 and 2 fares give 5 rows, each labelled with its own
            // train.
            return (trains ?? new List<TrainDeparture>()).SelectMany(train => train.Fares.Select(fare =>
            {
                fare.TrainNo = train.TrainNo;
                fare.TrainName = train.TrainName;
                fare.Origin = train.Origin;
                fare.Destination = train.Destination;
                fare.Etd = train.Etd;
                fare.Eta = train.Eta;
                return fare;
            })).ToList();
        }

        void ShowFares(string title, List<TrainFare> fares)
        {
            Title = title;
            TrainTickets = new ObservableCollection<TrainFare>(fares);
            // Counts fare rows, not trains: 5 rows put 5 in the header.
            HeaderLabel = string.Format("Menampilkan {0} jadwal kereta", fares.Count);
        }

        async void SearchSchedule()
        {
            IsBusy = true;
            _ct = new CancellationTokenSource();
            try
            {
                var res = await _api.TrainSearchSchedule(SearchQueryBak, Constants.Authorization, _ct.Token);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    // A failing status leaves the page; an exception in the catch below only shows
                    // an alert and stays on it.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    await _navigationService.GoBackAsync();
                    return;
                }
                // Return rows are built now, so the return step needs no second request.
                _returnFares = Fares(res.Details.Schedules.Return);
                ShowFares("Pencarian Pergi", Fares(res.Details.Schedules.Departure));
            }
            catch (TaskCanceledException)
            {
                IsBusy = false;
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal mencari jadwal kereta. " + e.Message, "OK");
            }
        }

        public DelegateCommand SortAction =>
            _sortAction ?? (_sortAction = new DelegateCommand(OnSortActionExecuted));

        async void OnSortActionExecuted()
        {
            // Sorting does nothing while a search runs or before any rows exist.
            if (IsBusy || TrainTickets == null)
            {
                return;
            }
            // Cancel returns a button text that is not in SortNames, so IndexOf gives -1, no case
            // runs and the order is kept.
            var sort = Array.IndexOf(SortNames, await _dialogService.DisplayActionSheetAsync(AppResource.SortUpper, AppResource.FormCancelUpper, null, SortNames));
            switch (sort)
            {
                // Each case builds a new collection from the rows on screen, so sorting keeps the
                // current leg and the header count stays valid.
                case 0: TrainTickets = new ObservableCollection<TrainFare>(TrainTickets.OrderBy(x => x.TotalFare)); break;
                case 1: TrainTickets = new ObservableCollection<TrainFare>(TrainTickets.OrderByDescending(x => x.TotalFare)); break;
                case 2: TrainTickets = new ObservableCollection<TrainFare>(TrainTickets.OrderBy(x => x.Etd)); break;
                case 3: TrainTickets = new ObservableCollection<TrainFare>(TrainTickets.OrderByDescending(x => x.Etd)); break;
            }
        }

        public DelegateCommand<TrainFare> OnTrainTicketSelected =>
            _onTrainTicketSelected ?? (_onTrainTicketSelected = new DelegateCommand<TrainFare>(OnTrainTicketSelectedExecuted));

        async void OnTrainTicketSelectedExecuted(TrainFare fare)
        {
            // A sold-out fare cannot be booked.
            if (fare.SeatAvb == 0)
            {
                return;
            }
            // The first pick of a round trip only records the departure and swaps in the return
            // rows; no navigation happens yet.
            if (SearchQueryBak.Trip == TripModes.RoundTrip && _departFare == null)
            {
                _departFare = fare;
                SearchQueryBak.SelectedIDDep = fare.FareId;
                ShowFares("Pencarian Pulang", _returnFares);
                return;
            }

            // One-way picks set the departure id. A round trip's second pick sets the return id
            // and keeps SelectedIDDep from the first pick.
            if (_departFare == null)
            {
                SearchQueryBak.SelectedIDDep = fare.FareId;
            }
            else
            {
                SearchQueryBak.SelectedIDRet = fare.FareId;
            }
            // One-way: the picked fare is the departure and the return is null. Round trip: the
            // stored first pick is the departure and the current pick is the return.
            var parameters = new NavigationParameters
            {
                { TrainSummaryPageViewModel.TICKET_PASSENGER_PARAM, _passenger },
                { SEARCH_QUERY, SearchQueryBak },
                { TrainSummaryPageViewModel.TICKET_DEPART_PARAM, _departFare ?? fare },
                { TrainSummaryPageViewModel.TICKET_RETURN_PARAM, _departFare == null ? null : fare }
            };
            await _navigationService.NavigateAsync("TrainSummaryPage", parameters);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>Searches only when a query arrives, not when the user comes back from the summary.</summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Coming back from the summary keeps _departFare, so the return rows stay on screen
            // and the next pick goes straight to the summary with a new return fare.
            if (!parameters.ContainsKey(SEARCH_QUERY))
            {
                return;
            }
            _passenger = parameters.GetValue<PassengerForm>(TrainSummaryPageViewModel.TICKET_PASSENGER_PARAM);
            SearchQueryBak = parameters.GetValue<TrainScheduleQuery>(SEARCH_QUERY);
            SearchSchedule();
        }
    }
}
