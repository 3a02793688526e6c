/*
 * Lets each traveller pick a seat on the departure train's seat map. On arrival it copies the
 * travellers, fetches the map with the search query, and turns each wagon's rows of availability
 * strings into Seat objects. It then selects wagon 0, which triggers Refresh. Each tap changes the
 * shared Seat objects in place and calls Refresh. Refresh recomputes the active markers across all
 * wagons and republishes the current wagon and the traveller list as new lists so the bindings
 * update. The traveller's seat id links the two sides: ToWagon matches it to mark held seats, and
 * OnSeatTapped writes it in the same form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Models.Flight;
using TorvoNex.Models.Train;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.ViewModels.Flight;

namespace TorvoNex.ViewModels.Train
{
    /// <summary>
    /// The departure train's seat map, one wagon at a time. A free seat tapped goes to the active
    /// traveller (a tap on a traveller makes it active); SELESAI goes back with the travellers and
    /// the wagons.
    /// </summary>
    public class SeatSelectorPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>SeatSelectorData: in with the Travelers, back with the Travelers and the wagons as ReturnData.</summary>
        public static readonly string SEAT_SELECTOR_DATA = "seat.selector.data";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        private List<FlightTraveler> _travelers;
        /// <summary>
        /// Index into _travelers of the traveller who gets the next tapped seat. It is 0 until a
        /// traveller is tapped.
        /// </summary>
        private int _active;
        private bool _isBusy;
        private List<TrainWagon> _wagons;
        /// <summary>
        /// It stays -1 until seats load, and at -1 Refresh does nothing.
        /// </summary>
        private int _wagonIndex = -1;
        private List<Seat> _seats;
        private int _seatColumns = 1;
        private List<TravelerSeat> _travelerSeats;
        private DelegateCommand<Seat> _seatTapped;
        private DelegateCommand<TravelerSeat> _travelerTapped;
        private DelegateCommand _doneAction;

        public SeatSelectorPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public List<TrainWagon> Wagons { get => _wagons; set => SetProperty(ref _wagons, value); }
        public List<Seat> Seats { get => _seats; set => SetProperty(ref _seats, value); }
        public int SeatColumns { get => _seatColumns; set => SetProperty(ref _seatColumns, value); }
        public List<TravelerSeat> TravelerSeats { get => _travelerSeats; set => SetProperty(ref _travelerSeats, value); }

        /// <summary>The wagon shown (the picker's index).</summary>
        public int WagonIndex
        {
            get => _wagonIndex;
            set
            {
                // SetProperty reports whether the value changed, so selecting the wagon already
                // shown does not refresh.
                if (SetProperty(ref _wagonIndex, value))
                    Refresh();
            }
        }

        /// <summary>
        /// A wagon of the seat map: avl "1" is a free seat, "0" a taken one, "" the aisle (Type 0).
        /// Seats are labelled by row and letter, the letters counting the seats of the row: "1A".
        /// A seat one of the travellers already holds is theirs again.
        /// </summary>
        TrainWagon ToWagon(TrainSeatMap map)
        {
            var wagon = new TrainWagon { Label = map.KodeWagon + "-" + map.NoWagon, Seats = new List<Seat>() };
            for (int row = 0; row < map.Avl.Count; row++)
            {
                // Letters restart at A on every row and advance only on real seats, so an aisle
                // takes no letter. For example, the row "1","0","","1" gives 1A free, 1B taken, an
                // aisle, then 1C free.
                var letter = 'A';
                foreach (var avl in map.Avl[row])
                {
                    var seat = new Seat { Type = avl == "" ? 0 : 1, Available = avl == "1", SeatRow = row + 1, WagonKode = map.KodeWagon, WagonNo = map.NoWagon };
                    if (seat.Type == 1)
                    {
                        seat.SeatColumn = (letter++).ToString();
                        seat.Label = seat.SeatRow + seat.SeatColumn;
                        // Held seats are found by the id OnSeatTapped writes. Wagon code K and
                        // number 2 give the label "K-2", and seat "3C" in it gives "K-2-3C". The
                        // owner is stored as the traveller's index.
                        var owner = _travelers.FindIndex(x => x.TrainSeatId == wagon.Label + "-" + seat.Label);
                        if (owner >= 0)
                        {
                            seat.Available = false;
                            seat.IsSelected = true;
                            seat.OwnerId = owner;
                        }
                    }
                    wagon.Seats.Add(seat);
                }
            }
            // Counted after held seats are marked taken, so the travellers' own seats are not
            // counted as free.
            wagon.SeatAvailable = wagon.Seats.Count(x => x.Available);
            return wagon;
        }

        async void LoadSeats(TrainScheduleQuery query)
        {
            IsBusy = true;
            try
            {
                var res = await _api.TrainGetSeats(query, Constants.Authorization, CancellationToken.None);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    // With a bad status there is no map to pick from, so the page goes back after
                    // the alert.
                    await _navigationService.GoBackAsync();
                    return;
                }
                Wagons = res.Details.Seat.Departure.SeatMap.Select(ToWagon).ToList();
                // Moving from -1 to 0 goes through the setter and so runs the first Refresh.
                WagonIndex = 0;
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat kursi. " + e.Message, "OK");
            }
        }

        /// <summary>Shows the wagon and the travellers again; the active traveller's seat is marked active.</summary>
        void Refresh()
        {
            if (Wagons == null || WagonIndex < 0)
            {
                return;
            }
            foreach (var seat in Wagons.SelectMany(x => x.Seats))
            {
                // This runs over every wagon, so when the active traveller changes, their seat in
                // another wagon loses its active mark as well.
                seat.IsActive = seat.IsSelected && seat.OwnerId == _active;
            }
            var wagon = Wagons[WagonIndex];
            // Counts every entry of row 1, aisles included. This gives the grid's column count, on
            // the basis that every row of the wagon has the same width.
            SeatColumns = wagon.Seats.Count(x => x.SeatRow == 1);
            // ToList makes a new list, so SetProperty sees a change even though only the seats
            // themselves were altered.
            Seats = wagon.Seats.ToList();
            TravelerSeats = _travelers.Select((x, i) => new TravelerSeat { Traveler = x, SeatId = x.TrainSeatId, IsSelected = i == _active }).ToList();
        }

        public DelegateCommand<Seat> SeatTapped =>
            _seatTapped ?? (_seatTapped = new DelegateCommand<Seat>(OnSeatTapped));

        void OnSeatTapped(Seat seat)
        {
            // Taps on aisles and on taken seats, including seats other travellers hold, are
            // ignored.
            if (seat.Type != 1 || !seat.Available)
            {
                return;
            }
            // The active traveller's previous seat, in any wagon, is released before the new one
            // is claimed, so each traveller holds at most one seat.
            var old = Wagons.SelectMany(x => x.Seats).FirstOrDefault(x => x.IsSelected && x.OwnerId == _active);
            if (old != null)
            {
                old.Available = true;
                old.IsSelected = false;
            }
            seat.Available = false;
            seat.IsSelected = true;
            seat.OwnerId = _active;

            var traveler = _travelers[_active];
            traveler.TrainWagonKode = seat.WagonKode;
            traveler.TrainWagonNO = seat.WagonNo.ToString();
            traveler.TrainSeatNo = seat.Label;
            // This is the same format ToWagon matches against and TrainSummaryPage sends as
            // seat_n.
            traveler.TrainSeatId = $"{seat.WagonKode}-{seat.WagonNo}-{seat.Label}";
            Refresh();
        }

        public DelegateCommand<TravelerSeat> TravelerTapped =>
            _travelerTapped ?? (_travelerTapped = new DelegateCommand<TravelerSeat>(x =>
            {
                // The tapped entry holds the very object Refresh took from _travelers, so IndexOf
                // finds its position.
                _active = _travelers.IndexOf(x.Traveler);
                Refresh();
            }));

        public DelegateCommand DoneAction =>
            _doneAction ?? (_doneAction = new DelegateCommand(OnDone));

        async void OnDone()
        {
            var parameters = new NavigationParameters
            {
                { SEAT_SELECTOR_DATA, new SeatSelectorData { Travelers = _travelers, ReturnData = Wagons } }
            };
            await _navigationService.GoBackAsync(parameters);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (!parameters.ContainsKey(SEAT_SELECTOR_DATA))
            {
                return;
            }
            // A copy: going back without SELESAI leaves the summary's travellers as they were.
            _travelers = FlightSearchPageViewModel.Clone(parameters.GetValue<SeatSelectorData>(SEAT_SELECTOR_DATA).Travelers);
            // The query is read from the same parameters, under the search result page's key.
            LoadSeats(parameters.GetValue<TrainScheduleQuery>(TrainSearchResultViewModel.SEARCH_QUERY));
        }
    }
}
