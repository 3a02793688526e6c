using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Refit;
using TorvoNex.Models.APIModels.Deposite;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Deposite
{
    /// <summary>
    /// Balance book: the deposit's changes for FormDateFrom..FormDateTo, newest first. Loads on open,
    /// on pull-to-refresh and three seconds after a date change.
    /// </summary>
    public class DepositeBukuSaldoPageViewModel : BindableBase
    {
        private readonly IGrassAPI _api;
        private CancellationTokenSource _ct;
        private readonly StoppableTimer _st;

        public DepositeBukuSaldoPageViewModel()
        {
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));

            // The seven days ending now, as on the top-up list.
            FormDateTo = DateTime.Now;
            FormDateFrom = DateTime.Now.AddDays(-7);
            SetMinMaxDateRange();
            Device.BeginInvokeOnMainThread(LoadBukuSaldo);
            _st = new StoppableTimer(TimeSpan.FromSeconds(3), LoadBukuSaldo);
        }

        private void SetMinMaxDateRange()
        {
            MaxStartDate = FormDateTo.AddDays(-1);
            MinEndDate = FormDateFrom.AddDays(1);

            MaxEndDate = DateTime.Now;
            MinStartDate = DateTime.Now.AddMonths(-1);
        }

        private ObservableCollection<DepositHistory> _depositHistories;
        public ObservableCollection<DepositHistory> DepositHistories
        {
            get => _depositHistories;
            set => SetProperty(ref _depositHistories, value);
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

        private DateTime _formDateFrom;
        public DateTime FormDateFrom
        {
            get => _formDateFrom;
            set => SetProperty(ref _formDateFrom, value);
        }

        private DateTime _formDateTo;
        public DateTime FormDateTo
        {
            get => _formDateTo;
            set => SetProperty(ref _formDateTo, value);
        }

        private DateTime _maxStartDate;
        public DateTime MaxStartDate
        {
            get => _maxStartDate;
            set => SetProperty(ref _maxStartDate, value);
        }

        private DateTime _minStartDate;
        public DateTime MinStartDate
        {
            get => _minStartDate;
            set => SetProperty(ref _minStartDate, value);
        }

        private DateTime _maxEndDate;
        public DateTime MaxEndDate
        {
            get => _maxEndDate;
            set => SetProperty(ref _maxEndDate, value);
        }

        private DateTime _minEndDate;
        public DateTime MinEndDate
        {
            get => _minEndDate;
            set => SetProperty(ref _minEndDate, value);
        }

        private DelegateCommand _onRefresh;
        public DelegateCommand OnRefreshing => _onRefresh ?? (_onRefresh = new DelegateCommand(LoadBukuSaldo));

        private DelegateCommand<object> _startDateChanged;
        public DelegateCommand<object> StartDateChanged => _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnDateChanged));

        private DelegateCommand<object> _endDateChanged;
        public DelegateCommand<object> EndDateChanged => _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnDateChanged));

        void OnDateChanged(object date)
        {
            SetMinMaxDateRange();
            _st.Stop();
            _st.Start(false);
        }

        /// <summary>
        /// Each call cancels the load still in flight; a failed load keeps the rows already shown.
        /// </summary>
        async void LoadBukuSaldo()
        {
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;

            try
            {
                var param = new { client_id = Constants.ClientId, start_date = FormDateFrom.ToString("yyyy-MM-dd"), end_date = FormDateTo.ToString("yyyy-MM-dd") };
                var dd = await _api.GetBukuSaldo(param, Constants.Authorization, _ct.Token);
                DepositHistories = new ObservableCollection<DepositHistory>(dd.Details.DepositHistories.OrderByDescending(x => x.CreatedAt));
            }
            catch (Exception er)
            {
                er.SendErrReport();
                Console.WriteLine("GAGAL GET BUKU SALDO: " + er.Message);
            }
            IsBusy = false;
            IsNoData = DepositHistories == null || DepositHistories.Count < 1;
        }
    }
}
