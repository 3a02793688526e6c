using System;
using System.Collections.ObjectModel;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Hotel
{
    /// <summary>
    /// Hotel booking report. Loads the bookings made FormDateFrom..FormDateTo on open, on
    /// pull-to-refresh and a moment after a date change; a row opens the booking's detail.
    /// </summary>
    public class HotelReportPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private CancellationTokenSource _ct;
        private readonly StoppableTimer _st;

        private ObservableCollection<HotelReportDetail> _hotelReports;
        private bool _isBusy;
        private bool _isNoData;
        private DateTime _formDateFrom;
        private DateTime _formDateTo;
        private DateTime _maxStartDate;
        private DateTime _minStartDate;
        private DateTime _maxEndDate;
        private DateTime _minEndDate;
        private DelegateCommand _onRefresh;
        private DelegateCommand<object> _startDateChanged;
        private DelegateCommand<object> _endDateChanged;
        private DelegateCommand<HotelReportDetail> _onTransClicked;

        public HotelReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));

            // The seven days ending now.
            FormDateTo = DateTime.Now;
            FormDateFrom = DateTime.Now.AddDays(-7);
            SetMinMaxDateRange();
            Device.BeginInvokeOnMainThread(LoadHotelReports);
            // A date change reloads once the pickers have been left alone for three seconds.
            _st = new StoppableTimer(TimeSpan.FromSeconds(3), LoadHotelReports);
        }

        /// <summary>
        /// Start stays a day before end and end a day after start, within the last month.
        /// </summary>
        private void SetMinMaxDateRange()
        {
            MaxStartDate = FormDateTo.AddDays(-1);
            MinEndDate = FormDateFrom.AddDays(1);
            MaxEndDate = DateTime.Now;
            MinStartDate = DateTime.Now.AddMonths(-1);
        }

        public ObservableCollection<HotelReportDetail> HotelReports
        {
            get => _hotelReports;
            set => SetProperty(ref _hotelReports, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsNoData
        {
            get => _isNoData;
            set => SetProperty(ref _isNoData, value);
        }

        public DateTime FormDateFrom
        {
            get => _formDateFrom;
            set => SetProperty(ref _formDateFrom, value);
        }

        public DateTime FormDateTo
        {
            get => _formDateTo;
            set => SetProperty(ref _formDateTo, value);
        }

        public DateTime MaxStartDate
        {
            get => _maxStartDate;
            set => SetProperty(ref _maxStartDate, value);
        }

        public DateTime MinStartDate
        {
            get => _minStartDate;
            set => SetProperty(ref _minStartDate, value);
        }

        public DateTime MaxEndDate
        {
            get => _maxEndDate;
            set => SetProperty(ref _maxEndDate, value);
        }

        public DateTime MinEndDate
        {
            get => _minEndDate;
            set => SetProperty(ref _minEndDate, value);
        }

        public DelegateCommand OnRefreshing => _onRefresh ?? (_onRefresh = new DelegateCommand(LoadHotelReports));

        public DelegateCommand<object> StartDateChanged => _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnDateChanged));

        public DelegateCommand<object> EndDateChanged => _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnDateChanged));

        void OnDateChanged(object date)
        {
            SetMinMaxDateRange();
            _st.Stop();
            _st.Start(false);
        }

        public DelegateCommand<HotelReportDetail> OnTransClicked => _onTransClicked ?? (_onTransClicked = new DelegateCommand<HotelReportDetail>(OnTransClickedExecuted));

        async void OnTransClickedExecuted(HotelReportDetail report)
        {
            var parameters = new NavigationParameters
            {
                { HotelReportDetailPageViewModel.HOTEL_TRANS_ID, report.Id.ToString() }
            };
            await _navigationService.NavigateAsync("HotelReportDetailPage", parameters);
        }

        /// <summary>
        /// Each call cancels the load before it, so only the latest range fills the list.
        /// </summary>
        async void LoadHotelReports()
        {
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                var query = new ReportQuery
                {
                    ClientId = Constants.ClientId,
                    StartDate = FormDateFrom.ToString("yyyy-MM-dd"),
                    EndDate = FormDateTo.ToString("yyyy-MM-dd")
                };
                var res = await _api.GetHotelReport(query, Constants.Authorization, _ct.Token);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                HotelReports = new ObservableCollection<HotelReportDetail>(res.Details);
                IsNoData = HotelReports.Count < 1;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception er)
            {
                Utils.Utils.SendErrReport(er);
                IsBusy = false;
                IsNoData = HotelReports == null || HotelReports.Count < 1;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat laporan hotel. " + er.Message, "OK");
            }
        }
    }
}
