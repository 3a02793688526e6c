/*
 * Holds the state of a hotel search form and turns it into a HotelSearchQuery for the result page.
 * The constructor sets check-in to tomorrow and check-out one night later, which matches Night 0.
 * UpdateCheckout keeps CheckoutDate equal to CheckinDate plus Night + 1 whenever the night picker
 * or the calendar changes either one. The city and the check-in come back through OnNavigatedTo
 * from the pages that SelectHotelCommand and CalendarSelector open. Guests are edited on a scratch
 * copy, TamuHotelPop, and only GuestSelectionDone moves it into TamuHotel, which is the copy
 * HotelSearchSubmit sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Models.Hotel;
using TorvoNex.ViewModels.Flight;

namespace TorvoNex.ViewModels.Hotel
{
    /// <summary>
    /// Hotel search form: destination city, check-in (tomorrow) and nights, guests and rooms, room
    /// type. The search opens "HotelSearchResultPage" with a HotelSearchQuery.
    /// </summary>
    public class HotelSearchPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        private string _title = "Pesan Hotel";
        private HotelCity _hotelSelected;
        private DateTime _checkinDate;
        private DateTime _checkoutDate;
        private int _night;
        private HotelGuest _tamuHotel;
        private HotelGuest _tamuHotelPop;
        private string _roomType;

        private DelegateCommand _selectHotelCommand;
        private DelegateCommand _calendarSelector;
        private DelegateCommand _onNightSelected;
        private DelegateCommand _roomTypeSelector;
        private DelegateCommand _guestSelectionDone;
        private DelegateCommand _guestSelectionCancel;
        private DelegateCommand _hotelSearchSubmit;
        private DelegateCommand _purcaseHistoryAction;

        public HotelSearchPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            // Builds thirty picker labels, for stays of 1 to 30 nights; a label's position is its
            // Night value, so position 4 is "5 Malam".
            Nights = Enumerable.Range(1, 30).Select(n => $"{n} Malam").ToList();
            CheckinDate = DateTime.Today.AddDays(1);
            // Check-out is set directly here rather than through UpdateCheckout, but the result is
            // the same because Night is still 0.
            CheckoutDate = CheckinDate.AddDays(1);

            // The popup's steppers edit TamuHotelPop; TamuHotel is what the search sends.
            TamuHotel = new HotelGuest { GuestAdult = 1, GuestChild = 0, Room = 1 };
            TamuHotelPop = new HotelGuest { GuestAdult = 1, GuestChild = 0, Room = 1 };
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public HotelCity HotelSelected
        {
            get => _hotelSelected;
            set => SetProperty(ref _hotelSelected, value);
        }

        public DateTime CheckinDate
        {
            get => _checkinDate;
            set => SetProperty(ref _checkinDate, value);
        }

        public DateTime CheckoutDate
        {
            get => _checkoutDate;
            set => SetProperty(ref _checkoutDate, value);
        }

        public List<string> Nights { get; }

        /// <summary>
        /// Index into Nights: 0 is one night.
        /// </summary>
        public int Night
        {
            get => _night;
            set => SetProperty(ref _night, value);
        }

        public HotelGuest TamuHotel
        {
            get => _tamuHotel;
            set => SetProperty(ref _tamuHotel, value);
        }

        public HotelGuest TamuHotelPop
        {
            get => _tamuHotelPop;
            set => SetProperty(ref _tamuHotelPop, value);
        }

        /// <summary>
        /// "Single" or "Double"; empty searches every room type.
        /// </summary>
        public string RoomType
        {
            get => _roomType;
            set => SetProperty(ref _roomType, value);
        }

        public DelegateCommand SelectHotelCommand =>
            _selectHotelCommand ?? (_selectHotelCommand = new DelegateCommand(ExecuteSelectHotel));

        async void ExecuteSelectHotel()
        {
            await _navigationService.NavigateAsync("HotelSelectionPage");
        }

        public DelegateCommand CalendarSelector =>
            _calendarSelector ?? (_calendarSelector = new DelegateCommand(ExecuteCalendarSelector));

        async void ExecuteCalendarSelector()
        {
            var parameters = new NavigationParameters();
            // Only the page title is sent; the chosen date comes back to OnNavigatedTo under
            // FlightSearchPageViewModel.DATE_TYPE_DATA.
            parameters.Add(CalendarSelectorPageViewModel.TITLE_KEY, "Tanggal Check-in");
            await _navigationService.NavigateAsync("CalendarSelectorPage", parameters);
        }

        public DelegateCommand OnNightSelected =>
            _onNightSelected ?? (_onNightSelected = new DelegateCommand(UpdateCheckout));

        void UpdateCheckout()
        {
            // Night is zero-based, so one is added: with Night 2 (the "3 Malam" label) and
            // check-in on day 10, check-out becomes day 13. Every change of check-in must be
            // followed by this call, or the stay length no longer matches the picker.
            CheckoutDate = CheckinDate.AddDays(Night + 1);
        }

        public DelegateCommand RoomTypeSelector =>
            _roomTypeSelector ?? (_roomTypeSelector = new DelegateCommand(ExecuteRoomTypeSelector));

        async void ExecuteRoomTypeSelector()
        {
            string[] types = { "Single", "Double" };
            // Only "Single" or "Double" are accepted from the sheet; the cancel label or any other
            // reply leaves RoomType as it was, which is null until the first pick.
            var picked = await _dialogService.DisplayActionSheetAsync("Tipe Kamar", "Batal", null, types);
            if (types.Contains(picked))
            {
                RoomType = picked;
            }
        }

        /// <summary>
        /// Done writes the popup's values into TamuHotel through FlightSearchPageViewModel.Clone,
        /// and Cancel does the reverse by resetting TamuHotelPop from TamuHotel, so stepper changes
        /// are kept only when Done is tapped.
        /// </summary>
        public DelegateCommand GuestSelectionDone =>
            _guestSelectionDone ?? (_guestSelectionDone = new DelegateCommand(() => TamuHotel = FlightSearchPageViewModel.Clone(TamuHotelPop)));

        public DelegateCommand GuestSelectionCancel =>
            _guestSelectionCancel ?? (_guestSelectionCancel = new DelegateCommand(() => TamuHotelPop = FlightSearchPageViewModel.Clone(TamuHotel)));

        public DelegateCommand HotelSearchSubmit =>
            _hotelSearchSubmit ?? (_hotelSearchSubmit = new DelegateCommand(ExecuteHotelSearchSubmit));

        async void ExecuteHotelSearchSubmit()
        {
            // The query's destination reads City.Id, so a search needs a city first.
            if (HotelSelected == null)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon pilih kota tujuan.", "OK");
                return;
            }

            // Guest counts are read from TamuHotel, so edits still open in the guest popup are not
            // sent; CheckoutDate is taken as stored, and UpdateCheckout has already kept it in
            // step.
            var query = new HotelSearchQuery
            {
                City = HotelSelected,
                Checkin = CheckinDate,
                Checkout = CheckoutDate,
                Adult = TamuHotel.GuestAdult,
                Child = TamuHotel.GuestChild,
                Room = TamuHotel.Room,
                RoomType = RoomType
            };
            var parameters = new NavigationParameters();
            parameters.Add(HotelSearchResultPageViewModel.HOTEL_QUERY, query);
            // The query object itself is passed under HotelSearchResultPageViewModel.HOTEL_QUERY
            // for the result page to read.
            await _navigationService.NavigateAsync("HotelSearchResultPage", parameters);
        }

        public DelegateCommand PurcaseHistoryAction =>
            _purcaseHistoryAction ?? (_purcaseHistoryAction = new DelegateCommand(OnPurcaseHistoryActionExecuted));

        async void OnPurcaseHistoryActionExecuted()
        {
            await _navigationService.NavigateAsync("HotelReportPage");
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Takes the city list's or the calendar's reply; a new check-in keeps the nights.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The city reply is checked first; a navigation back that carries neither key, such as
            // a return from the result page, changes nothing.
            if (parameters.ContainsKey(HotelSelectionPageViewModel.HOTEL_KEY))
            {
                HotelSelected = parameters.GetValue<HotelCity>(HotelSelectionPageViewModel.HOTEL_KEY);
            }
            else if (parameters.ContainsKey(FlightSearchPageViewModel.DATE_TYPE_DATA))
            {
                CheckinDate = parameters.GetValue<DateTime>(FlightSearchPageViewModel.DATE_TYPE_DATA);
                // Recomputes check-out from the new check-in and the current Night; for example,
                // Night 1 with a new check-in on day 20 gives check-out on day 22.
                UpdateCheckout();
            }
        }
    }
}
