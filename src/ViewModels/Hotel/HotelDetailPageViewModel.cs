/*
 * Shows one hotel from the search results. OnNavigatedTo takes the HotelItem and the
 * HotelSearchQuery. LoadDetail then posts the hotel's id with the stay's dates, destination, rooms
 * and guests, and stores the returned HotelDetails. Any failure other than cancellation shows an
 * alert and leaves the page. Once the detail is loaded and no load is running, the room command
 * opens the room selector with the detail and a HotelBookingQuery built from the search query.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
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
    /// One hotel of the search results: loads its detail (rooms, facilities, policy) for the
    /// searched stay and opens the room selector.
    /// </summary>
    public class HotelDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Keys of the HotelItem chosen and the HotelSearchQuery it was found with.
        /// </summary>
        public static readonly string HOTEL_KEY = "hotel.detail.item";
        public static readonly string HOTEL_QUERY = "hotel.detail.query";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Replaced on each load; the previous source is cancelled first, so a superseded request
        /// ends in the cancellation handler.
        /// </summary>
        private CancellationTokenSource _ct;

        private HotelItem _hotel;
        private HotelDetails _hotelDetail;
        private bool _isBusy;
        private string _loadingTitle;
        private DelegateCommand _roomSelectAction;

        public HotelDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public HotelItem Hotel
        {
            get => _hotel;
            set => SetProperty(ref _hotel, value);
        }

        public HotelDetails HotelDetail
        {
            get => _hotelDetail;
            set => SetProperty(ref _hotelDetail, value);
        }

        /// <summary>
        /// Set only by OnNavigatedTo, together with Hotel. LoadDetail and ExecuteRoomSelect both
        /// read it, so it must be present whenever HOTEL_KEY is.
        /// </summary>
        public HotelSearchQuery HotelQuery { get; private set; }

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

        async void LoadDetail()
        {
            // Cancelling the previous source makes an earlier request end in the
            // TaskCanceledException handler, which returns quietly.
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            LoadingTitle = "Memuat Detail Hotel";
            IsBusy = true;
            // Each failing path sets error and falls through to the shared alert-and-go-back steps
            // at the end; success returns early.
            string error;
            try
            {
                // The member names of the anonymous object are the field names the API receives.
                var param = new
                {
                    client_id = Constants.ClientId,
                    selectedID = Hotel.SelectedId,
                    checkin = HotelQuery.Checkin,
                    checkout = HotelQuery.Checkout,
                    des = HotelQuery.Destination,
                    room = HotelQuery.Room,
                    adt = HotelQuery.Adult,
                    chd = HotelQuery.Child
                };
                var res = await _api.HotelDetail(param, Constants.Authorization, _ct.Token);
                IsBusy = false;
                if (res.Status.Code == 200)
                {
                    // Success stores the nested Details and returns before the failure steps.
                    HotelDetail = res.Details.Details;
                    return;
                }
                // A non-200 status uses its first message as the alert text.
                error = res.Status.Message[0] ?? "";
            }
            catch (ApiException ex)
            {
                Utils.Utils.SendErrReport(ex);
                error = ex.Content ?? "";
            }
            catch (TaskCanceledException)
            {
                // Cancellation clears the busy flag and returns, so it skips both the alert and
                // the go-back.
                IsBusy = false;
                return;
            }
            catch (HttpRequestException ex)
            {
                Utils.Utils.SendErrReport(ex);
                error = "Tidak dapat terhubung ke Internet. " + ex.Message;
            }
            IsBusy = false;
            await _dialogService.DisplayAlertAsync("KESALAHAN", error, "OK");
            // After the alert the page goes back, because a hotel without detail has nothing to
            // show.
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand RoomSelectAction =>
            _roomSelectAction ?? (_roomSelectAction = new DelegateCommand(ExecuteRoomSelect));

        async void ExecuteRoomSelect()
        {
            // Ignored until the detail has loaded and while a load is running, so the selector
            // always gets a non-null HotelDetails.
            if (HotelDetail == null || IsBusy) return;

            var parameters = new NavigationParameters();
            parameters.Add(HotelRoomSelectorPageViewModel.HOTEL_DETAIL, HotelDetail);
            // The search query's Checkin and Checkout are converted through their DateTime
            // property. The hotel's SelectedId is carried along so the booking names the same
            // hotel.
            parameters.Add(HotelRoomSelectorPageViewModel.BOOKING_QUERY, new HotelBookingQuery
            {
                Destination = HotelQuery.Destination,
                Checkin = HotelQuery.Checkin.DateTime,
                Checkout = HotelQuery.Checkout.DateTime,
                Adult = HotelQuery.Adult,
                Child = HotelQuery.Child,
                Room = HotelQuery.Room,
                SelectedHotelId = Hotel.SelectedId
            });
            await _navigationService.NavigateAsync("HotelRoomSelectorPage", parameters);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a navigation that carries HOTEL_KEY starts a load; returning to this page with
            // other parameters or none keeps the loaded detail.
            var hotel = parameters.GetValue<HotelItem>(HOTEL_KEY);
            if (hotel != null)
            {
                Hotel = hotel;
                HotelQuery = parameters.GetValue<HotelSearchQuery>(HOTEL_QUERY);
                // Hotel and HotelQuery are set before LoadDetail because its request reads both.
                LoadDetail();
            }
        }
    }
}
