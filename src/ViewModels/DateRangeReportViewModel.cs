using System;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels
{
    /// <summary>
    /// The date members of a report list, as on the top-up history: FormDateFrom..FormDateTo with
    /// the pickers' bounds, loaded on open, on pull-to-refresh and three seconds after a date
    /// change. The subclass loads its own list in LoadReports.
    /// </summary>
    public abstract class DateRangeReportViewModel : BindableBase
    {
        protected readonly INavigationService _navigationService;
        protected readonly IPageDialogService _dialogService;
        protected readonly IGrassAPI _api;
        private CancellationTokenSource _ct;
        private readonly StoppableTimer _st;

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

        protected DateRangeReportViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));

            // The seven days ending now. Only the date part is sent to the API.
            FormDateTo = DateTime.Now;
            FormDateFrom = DateTime.Now.AddDays(-7);
            SetMinMaxDateRange();
            // Posted, so the first load starts after the constructor has returned.
            Device.BeginInvokeOnMainThread(Reload);
            // A date change reloads once the pickers have been left alone for three seconds.
            _st = new StoppableTimer(TimeSpan.FromSeconds(3), Reload);
        }

        /// <summary>
        /// Start stays a day before end, within the last month; end stays a day after start, up to now.
        /// </summary>
        protected void SetMinMaxDateRange()
        {
            MaxStartDate = FormDateTo.AddDays(-1);
            MinEndDate = FormDateFrom.AddDays(1);
            MaxEndDate = DateTime.Now;
            MinStartDate = DateTime.Now.AddMonths(-1);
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

        public DelegateCommand OnRefreshing => _onRefresh ?? (_onRefresh = new DelegateCommand(Reload));

        public DelegateCommand<object> StartDateChanged => _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnDateChanged));

        public DelegateCommand<object> EndDateChanged => _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnDateChanged));

        /// <summary>
        /// The reload waits for the timer, so picking both dates loads once.
        /// </summary>
        protected virtual void OnDateChanged(object date)
        {
            SetMinMaxDateRange();
            _st.Stop();
            _st.Start(false);
        }

        /// <summary>
        /// Cancels the load still in flight and starts the next one with a fresh token, busy.
        /// </summary>
        protected void Reload()
        {
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;
            LoadReports(_ct.Token);
        }

        /// <summary>
        /// Loads the subclass's list for FormDateFrom..FormDateTo; a later Reload cancels the token.
        /// </summary>
        protected abstract void LoadReports(CancellationToken ct);
    }
}
