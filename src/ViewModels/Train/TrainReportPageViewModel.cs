using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Services;
using TorvoNex.Services.API;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Train
{
    /// <summary>
    /// The train sales report: one row per booked leg between FormDateFrom and FormDateTo (the last
    /// seven days at first), loaded on open, on pull-to-refresh and after a date change. A row
    /// opens its ticket.
    /// </summary>
    public class TrainReportPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private CancellationTokenSource _ct;

        private ObservableCollection<TrainReportDetail> _reportData;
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
        private DelegateCommand<TrainReportDetail> _transcClicked;

        public TrainReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            FormDateTo = DateTime.Now;
            FormDateFrom = DateTime.Now.AddDays(-7);
            SetMinMaxDateRange();
            Device.BeginInvokeOnMainThread(LoadTranscReports);
        }

        /// <summary>Start stays a day before end, within the last month; end is at most today.</summary>
        private void SetMinMaxDateRange()
        {
            MaxStartDate = FormDateTo.AddDays(-1);
            MinEndDate = FormDateFrom.AddDays(1);
            MaxEndDate = DateTime.Now;
            MinStartDate = DateTime.Now.AddMonths(-1);
        }

        public ObservableCollection<TrainReportDetail> ReportData { get => _reportData; set => SetProperty(ref _reportData, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public bool IsNoData { get => _isNoData; set => SetProperty(ref _isNoData, value); }
        public DateTime FormDateFrom { get => _formDateFrom; set => SetProperty(ref _formDateFrom, value); }
        public DateTime FormDateTo { get => _formDateTo; set => SetProperty(ref _formDateTo, value); }
        public DateTime MaxStartDate { get => _maxStartDate; set => SetProperty(ref _maxStartDate, value); }
        public DateTime MinStartDate { get => _minStartDate; set => SetProperty(ref _minStartDate, value); }
        public DateTime MaxEndDate { get => _maxEndDate; set => SetProperty(ref _maxEndDate, value); }
        public DateTime MinEndDate { get => _minEndDate; set => SetProperty(ref _minEndDate, value); }

        public DelegateCommand OnRefreshing => _onRefresh ?? (_onRefresh = new DelegateCommand(LoadTranscReports));

        public DelegateCommand<object> StartDateChanged => _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnDateChanged));

        public DelegateCommand<object> EndDateChanged => _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnDateChanged));

        void OnDateChanged(object date)
        {
            SetMinMaxDateRange();
            LoadTranscReports();
        }

        public DelegateCommand<TrainReportDetail> TranscClicked => _transcClicked ?? (_transcClicked = new DelegateCommand<TrainReportDetail>(OnTranscClickedExecuted));

        async void OnTranscClickedExecuted(TrainReportDetail report)
        {
            await _navigationService.NavigateAsync("TrainTicketDetailPage", new NavigationParameters
            {
                { TrainTicketDetailPageViewModel.TRAIN_TRANS_ID, report.TrainTransactionId.ToString() }
            });
        }

        /// <summary>Newest first; a load started later cancels this one.</summary>
        async void LoadTranscReports()
        {
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                var query = new ReportQuery { ClientId = Constants.ClientId, StartDate = FormDateFrom.ToString("yyyy-MM-dd"), EndDate = FormDateTo.ToString("yyyy-MM-dd") };
                var res = await _api.GetTrainReport(query, Constants.Authorization, _ct.Token);
                ReportData = new ObservableCollection<TrainReportDetail>(res.Details.OrderByDescending(x => x.CreatedAt));
                IsBusy = false;
                IsNoData = ReportData.Count < 1;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                IsNoData = ReportData == null || ReportData.Count < 1;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat laporan. " + e.Message, "OK");
            }
        }
    }
}
