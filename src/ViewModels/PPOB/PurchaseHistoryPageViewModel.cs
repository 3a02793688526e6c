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
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.PPOB
{
    /// <summary>
    /// Purchase history: the bill payments and phone credit bought in FormDateFrom..FormDateTo,
    /// newest first. Loads on open, on pull-to-refresh and 3 s after a date change.
    /// </summary>
    public class PurchaseHistoryPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private readonly StoppableTimer _st;
        private CancellationTokenSource _ct;

        public PurchaseHistoryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));

            // The seven days ending now, as the top-up history.
            FormDateTo = DateTime.Now;
            FormDateFrom = DateTime.Now.AddDays(-7);
            SetMinMaxDateRange();
            Device.BeginInvokeOnMainThread(LoadTranscReports);
            _st = new StoppableTimer(TimeSpan.FromSeconds(3), LoadTranscReports);
        }

        /// <summary>
        /// Start stays a day before end, within the last month; end stays a day after start, up to now.
        /// </summary>
        private void SetMinMaxDateRange()
        {
            MaxStartDate = FormDateTo.AddDays(-1);
            MinEndDate = FormDateFrom.AddDays(1);
            MaxEndDate = DateTime.Now;
            MinStartDate = DateTime.Now.AddMonths(-1);
        }

        private ObservableCollection<PulsaReportDetail> _pulsaReports;
        public ObservableCollection<PulsaReportDetail> PulsaReports
        {
            get => _pulsaReports;
            set => SetProperty(ref _pulsaReports, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private bool _isNoData;
        public bool IsNoData
        {
            get => _isNoData;
            set => SetProperty(ref _isNoData, value);
        }

        private DateTime _formDateFrom, _formDateTo, _maxStartDate, _minStartDate, _maxEndDate, _minEndDate;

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

        private DelegateCommand _onRefresh;
        public DelegateCommand OnRefreshing => _onRefresh ?? (_onRefresh = new DelegateCommand(LoadTranscReports));

        private DelegateCommand<object> _dateChanged;
        public DelegateCommand<object> StartDateChanged => _dateChanged ?? (_dateChanged = new DelegateCommand<object>(OnDateChanged));
        public DelegateCommand<object> EndDateChanged => StartDateChanged;

        /// <summary>
        /// The reload waits for the timer, so picking both dates loads once.
        /// </summary>
        void OnDateChanged(object date)
        {
            SetMinMaxDateRange();
            _st.Stop();
            _st.Start(false);
        }

        private DelegateCommand<PulsaReportDetail> _transcClicked;
        public DelegateCommand<PulsaReportDetail> TranscClicked =>
            _transcClicked ?? (_transcClicked = new DelegateCommand<PulsaReportDetail>(OnTranscClicked));

        async void OnTranscClicked(PulsaReportDetail report)
        {
            await _navigationService.NavigateAsync("TransDetailPop", new NavigationParameters
            {
                { TransDetailPopViewModel.REPORT_DETAIL, report }
            });
        }

        /// <summary>
        /// Each load cancels the one before; the bill and the phone credit reports are merged.
        /// </summary>
        async void LoadTranscReports()
        {
            _ct?.Cancel();
            var ct = _ct = new CancellationTokenSource();
            IsBusy = true;
            var query = new ReportQuery
            {
                ClientId = Constants.ClientId,
                StartDate = FormDateFrom.ToString("yyyy-MM-dd"),
                EndDate = FormDateTo.ToString("yyyy-MM-dd")
            };
            var ppob = await PPOBRequest.Send(_dialogService, () => _api.GetPPOBReport(query, Constants.Authorization, ct.Token), r => (r.Status.Code, r.Status.Message));
            var pulsa = ppob == null ? null : await PPOBRequest.Send(_dialogService, () => _api.GetPulsaReport(query, Constants.Authorization, ct.Token), r => (r.Status.Code, r.Status.Message));
            if (ct.IsCancellationRequested) return;
            if (pulsa != null)
                PulsaReports = new ObservableCollection<PulsaReportDetail>(ppob.Details.Concat(pulsa.Details).OrderByDescending(x => x.CreatedAt));
            IsBusy = false;
            IsNoData = PulsaReports == null || PulsaReports.Count < 1;
        }
    }
}
