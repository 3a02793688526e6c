/*
 * Builds a hotel booking from the detail and stay passed in. OnNavigatedTo creates one empty
 * selector per booked room, labelled Kamar 1, Kamar 2 and so on. Each selector's command lists the
 * hotel's rooms in an action sheet and puts the chosen room in its slot, and UpdatePrice
 * recomputes the total and the room/night tag after every change. The issue command refuses to run
 * while busy or while any slot is empty. Otherwise it sends BookingQuery.AddRoom with every
 * selector and parses the raw response itself. On a 200 status it opens the new booking's detail
 * by its id; any other outcome shows an alert and stays on the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Models.Hotel;
using TorvoNex.Services;
using TorvoNex.Services.API;

namespace TorvoNex.ViewModels.Hotel
{
    /// <summary>
    /// Picks a room for each booked room and the guest, then books and issues the hotel, paid from
    /// the deposit, and opens the new booking's detail.
    /// </summary>
    public class HotelRoomSelectorPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Keys of the HotelDetails shown and the HotelBookingQuery of the stay.
        /// </summary>
        public static readonly string HOTEL_DETAIL = "hotel.room.detail";
        public static readonly string BOOKING_QUERY = "hotel.room.query";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Replaced on each booking attempt, with the previous one cancelled first.
        /// </summary>
        private CancellationTokenSource _ct;

        private HotelDetails _currentHotel;
        private HotelBookingQuery _bookingQuery;
        private ObservableCollection<HotelRoomSelector> _roomSelector;
        /// <summary>
        /// Sum of the picked rooms' RealPrice times the number of nights; unpicked rooms add
        /// nothing.
        /// </summary>
        private double _totalPrice;
        private string _roomPriceTag;
        private bool _isBusy;
        private string _loadingTitle;
        private DelegateCommand<HotelRoomSelector> _roomChooserAction;
        private DelegateCommand _issuedClickedAction;

        public HotelRoomSelectorPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            // HotelBookingQuery.GuestTitle maps index 0 to MR and any other to MRS.
            TitleValues = new List<string> { "MR", "MRS" };
        }

        public List<string> TitleValues { get; }

        public HotelDetails CurrentHotel
        {
            get => _currentHotel;
            set => SetProperty(ref _currentHotel, value);
        }

        public HotelBookingQuery BookingQuery
        {
            get => _bookingQuery;
            set => SetProperty(ref _bookingQuery, value);
        }

        public ObservableCollection<HotelRoomSelector> RoomSelector
        {
            get => _roomSelector;
            set => SetProperty(ref _roomSelector, value);
        }

        public double TotalPrice
        {
            get => _totalPrice;
            set => SetProperty(ref _totalPrice, value);
        }

        public string RoomPriceTag
        {
            get => _roomPriceTag;
            set => SetProperty(ref _roomPriceTag, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public string LoadingTitle
        {
            get => _loadingTitle;
            set => SetProperty(ref _loadingTitle, value);
        }

        /// <summary>
        /// Only the date parts are subtracted, so a checkin at 22:00 and a checkout the next day at
        /// 08:00 count as 1 night, and a same-day stay counts 0.
        /// </summary>
        int Nights => (BookingQuery.Checkout.Date - BookingQuery.Checkin.Date).Days;

        void UpdatePrice()
        {
            // Example: rooms at 500000 and 750000 over 2 nights give (500000 + 750000) × 2 =
            // 2500000. With the second room still unpicked, the total is 1000000.
            TotalPrice = RoomSelector.Where(r => r.Room != null).Sum(r => r.Room.RealPrice) * Nights;
            // Counts every selector, picked or not, so two rooms over 3 nights read 2 kamar, 3
            // malam.
            RoomPriceTag = $"{RoomSelector.Count} kamar, {Nights} malam";
        }

        public DelegateCommand<HotelRoomSelector> RoomChooserAction =>
            _roomChooserAction ?? (_roomChooserAction = new DelegateCommand<HotelRoomSelector>(ExecuteRoomChooser));

        async void ExecuteRoomChooser(HotelRoomSelector selector)
        {
            var rooms = CurrentHotel.Rooms;
            // One line per room type, in the same order as CurrentHotel.Rooms, so a position in
            // options is also a position in rooms.
            var options = rooms.Select(r => $"{r.Characteristic} - {r.Bed}").ToArray();
            // The sheet returns the tapped text, or else the cancel text or null; Array.IndexOf
            // turns those two into -1. Two rooms with identical text both map to the first one.
            var picked = Array.IndexOf(options, await _dialogService.DisplayActionSheetAsync(selector.Label, "Batal", null, options));
            if (picked < 0) return;

            // The slot is replaced with a new selector instead of being edited, so the collection
            // raises a change for that position and the row redraws. Label and Id carry over.
            RoomSelector[RoomSelector.IndexOf(selector)] = new HotelRoomSelector { Label = selector.Label, Id = selector.Id, Room = rooms[picked] };
            UpdatePrice();
        }

        public DelegateCommand IssuedClickedAction =>
            _issuedClickedAction ?? (_issuedClickedAction = new DelegateCommand(ExecuteIssued));

        async void ExecuteIssued()
        {
            // Refuses while a booking is already running, so a second tap cannot send it twice.
            if (IsBusy) return;
            // AddRoom reads every selector's room, so none may be missing.
            var empty = RoomSelector.FirstOrDefault(r => r.Room == null);
            if (empty != null)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", $"Mohon pilih kamar untuk {empty.Label}.", "OK");
                return;
            }

            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            LoadingTitle = "Memproses Pemesanan";
            IsBusy = true;
            string error;
            try
            {
                // The answer comes back as a raw HTTP response so that the body can be parsed by
                // hand below.
                var httpResp = await _api.HotelBooking(BookingQuery.AddRoom(RoomSelector.ToList()), Constants.Authorization, _ct.Token);
                // A malformed body raises JsonReaderException, which is handled below with its own
                // message.
                var resp = JsonConvert.DeserializeObject<HotelBookingModel>(await httpResp.Content.ReadAsStringAsync());
                IsBusy = false;
                if (resp.Status.Code == 200)
                {
                    var parameters = new NavigationParameters();
                    // The new booking's id is passed under HOTEL_TRANS_ID, the same key the hotel
                    // report uses to open a booking.
                    parameters.Add(HotelReportDetailPageViewModel.HOTEL_TRANS_ID, resp.Details.Id);
                    await _navigationService.NavigateAsync("HotelReportDetailPage", parameters);
                    return;
                }
                // A non-200 status falls through to the shared alert with its first message.
                error = resp.Status.Message[0] ?? "";
            }
            catch (TaskCanceledException)
            {
                // Cancellation only clears the busy flag, and no alert is shown.
                IsBusy = false;
                return;
            }
            catch (HttpRequestException ex)
            {
                Utils.Utils.SendErrReport(ex);
                error = "Tidak dapat terhubung ke Internet. " + ex.Message;
            }
            catch (JsonReaderException ex)
            {
                error = "Gagal menguraikan data dari server, " + ex.Message;
            }
            IsBusy = false;
            // Every failure ends here, and the page stays open with the rooms still picked.
            await _dialogService.DisplayAlertAsync("KESALAHAN", error, "OK");
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var hotel = parameters.GetValue<HotelDetails>(HOTEL_DETAIL);
            // Without HOTEL_DETAIL nothing is rebuilt, so returning to this page keeps the rooms
            // already picked.
            if (hotel == null) return;

            CurrentHotel = hotel;
            BookingQuery = parameters.GetValue<HotelBookingQuery>(BOOKING_QUERY);
            // Room is cast to int, and each selector gets a 1-based Id and label. For example,
            // Room = 2 yields Kamar 1 (Id 1) and Kamar 2 (Id 2), both empty.
            RoomSelector = new ObservableCollection<HotelRoomSelector>(
                Enumerable.Range(1, (int)BookingQuery.Room).Select(n => new HotelRoomSelector { Label = $"Kamar {n}", Id = n }));
            // Runs once so that the tag shows the room and night counts and the total starts at 0
            // before anything is picked.
            UpdatePrice();
        }
    }
}
