using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.Services;
using TorvoNex.Services.API;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// One flight transaction of the report, loaded by the id of the report row handed in under
    /// REPORT_KEY: its status, legs (split as on the ticket detail), fare, buyer and passengers. An
    /// open booking can be issued (paid from the deposit) or cancelled here.
    /// </summary>
    public class FlightDetailReportPageViewModel : FlightTicketDetailViewModel
    {
        /// <summary>Navigation parameter key of the FlightReportItem to show.</summary>
        public static readonly string REPORT_KEY = "flight.report";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private CancellationTokenSource _ct;
        private FlightReportItem _prevReport;
        private bool _isBusy = true;
        private string _loadingTitle;
        private DelegateCommand _onBookingIssued;
        private DelegateCommand _onCancelBooking;

        public FlightDetailReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public FlightReportItem PrevReport
        {
            get => _prevReport;
            set => SetProperty(ref _prevReport, value);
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

        public string StatusLabel => CurrentTransaction?.StatusLabel;

        /// <summary>Green when issued, teal for a booking, red for anything else (cancelled, failed).</summary>
        public Color StatusLabelColor =>
            CurrentTransaction?.Status == "issued" ? Color.Green : CurrentTransaction?.Status == "booking" ? Color.Teal : Color.Red;

        /// <summary>The time limit and the ISSUED/CANCEL actions show while the booking can still be issued.</summary>
        public bool TimeLeftVisible => CurrentTransaction?.BookNowVisible ?? false;

        public string TimeLeftBooking => CurrentTransaction?.TimeLeft;

        public DelegateCommand OnBookingIssued => _onBookingIssued ?? (_onBookingIssued = new DelegateCommand(() =>
            Act("ISSUED", "Yakin ingin issued booking ini? Saldo deposit akan dipotong.", "Memproses Issued", _api.FlightIssued)));

        public DelegateCommand OnCancelBooking => _onCancelBooking ?? (_onCancelBooking = new DelegateCommand(() =>
            Act("CANCEL BOOKING", "Yakin ingin membatalkan booking ini?", "Membatalkan Booking", _api.FlightCancelBooking)));

        private Dictionary<string, string> TransactionId() =>
            new Dictionary<string, string> { { "client_id", Constants.ClientId }, { "id", PrevReport.Id.ToString() } };

        /// <summary>
        /// Asks first; then sends the transaction id, shows the server's message (its refusal as
        /// KESALAHAN) and reloads the transaction.
        /// </summary>
        async void Act(string title, string question, string loading, Func<Dictionary<string, string>, string, CancellationToken, Task<FlightCancelBooking>> call)
        {
            if (!await _dialogService.DisplayAlertAsync(title, question, "Ya", "Tidak"))
                return;
            LoadingTitle = loading;
            IsBusy = true;
            try
            {
                var res = await call(TransactionId(), Constants.Authorization, CancellationToken.None);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync(res.Status.Code == 200 ? "BERHASIL" : "KESALAHAN", res.Status.Message[0] ?? "", "OK");
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Message, "OK");
            }
            LoadDetailReport();
        }

        /// <summary>
        /// Loads the transaction of PrevReport; a failure is told and leaves the page. A newer load
        /// cancels this one.
        /// </summary>
        async void LoadDetailReport()
        {
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            LoadingTitle = "Memuat Detail Transaksi";
            IsBusy = true;
            try
            {
                var res = await _api.GetFlightReportDetail(TransactionId(), Constants.Authorization, _ct.Token);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    await _navigationService.GoBackAsync();
                    return;
                }
                ShowTransaction(res.Details.Transactions);
                foreach (var name in new[] { nameof(StatusLabel), nameof(StatusLabelColor), nameof(TimeLeftVisible), nameof(TimeLeftBooking) })
                    RaisePropertyChanged(name);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Message, "OK");
                await _navigationService.GoBackAsync();
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetValue<FlightReportItem>(REPORT_KEY) is FlightReportItem report)
            {
                PrevReport = report;
                LoadDetailReport();
            }
        }
    }
}
