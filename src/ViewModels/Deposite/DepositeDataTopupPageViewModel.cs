/*
 * Lists the user's deposit top-up tickets for a chosen date range and lets them open or cancel
 * one. The constructor sets the range to the last seven days, derives the picker limits, queues
 * the first load on the main thread and creates a three-second StoppableTimer whose callback
 * reloads. Date changes recompute the limits and restart that timer, and pull-to-refresh reloads
 * at once. A tapped ticket opens an action sheet that leads either to TopupDetailPage or to a
 * confirmed cancel request. Both LoadTranscReports and CancelTicketRequest cancel the list load
 * held in _ct.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Deposite;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Deposite
{
    public class DepositeDataTopupPageViewModel : BindableBase
    {
        private INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private string _title;

        /// <summary>
        /// One Refit client, built in the constructor, serves both the list request and the cancel
        /// request.
        /// </summary>
        private readonly IGrassAPI _api;
        /// <summary>
        /// Token source of the latest list load. Each LoadTranscReports call replaces it, and its
        /// catch compares against it to spot a superseded load.
        /// </summary>
        private CancellationTokenSource _ct;
        /// <summary>
        /// Reload timer. Its callback calls LoadTranscReports, and the date-change handlers stop
        /// and restart it.
        /// </summary>
        private readonly StoppableTimer _st;

        public DepositeDataTopupPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            this._navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));

            // Design-time only: sample JSON fills the list for the previewer. At runtime the list
            // stays null until the first load assigns it.
            if (DesignMode.IsDesignModeEnabled)
            {
                var data = JsonConvert.DeserializeObject<TopupHistoryModel>("{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Success get histories\"        ]    },    \"details\": {        \"ticket_histories\": [            {                \"id\": 3,                \"nominal_request\": 300000,                \"unique_code\": 5603,                \"nominal\": 305603,                \"status\": \"accepted\",                \"note\": \"tes api 2\",                \"created_at\": \"2018-09-06 18:11:52\",                \"updated_at\": \"2018-09-07 08:10:24\",                \"updated_by\": 1,                \"bank\": {                    \"id\": 1,                    \"bank_name\": \"MANDIRI\",                    \"number\": \"165-0000-313-131\",                    \"owner_name\": \"ANDI OR SARI\",                    \"status\": 1                }            },            {                \"id\": 2,                \"nominal_request\": 300000,                \"unique_code\": 5426,                \"nominal\": 305426,                \"status\": \"cancel\",                \"note\": \"tes api\",                \"created_at\": \"2018-09-06 16:49:29\",                \"updated_at\": \"2018-09-06 18:10:26\",                \"updated_by\": null,                \"bank\": {                    \"id\": 1,                    \"bank_name\": \"MANDIRI\",                    \"number\": \"165-0000-313-131\",                    \"owner_name\": \"ANDI OR SARI\",                    \"status\": 1                }            },            {                \"id\": 1,                \"nominal_request\": 1000000,                \"unique_code\": 6741,                \"nominal\": 1006741,                \"status\": \"cancel\",                \"note\": \"Testing\",                \"created_at\": \"2018-09-05 16:59:11\",                \"updated_at\": \"2018-09-27 11:44:01\",                \"updated_by\": null,                \"bank\": {                    \"id\": 1,                    \"bank_name\": \"MANDIRI\",                    \"number\": \"165-0000-313-131\",                    \"owner_name\": \"ANDI OR SARI\",                    \"status\": 1                }            }        ]    }}");
                DepositHistories = new System.Collections.ObjectModel.ObservableCollection<TicketHistory>(data.Details.TicketHistories);
            }


            // Both defaults carry the current time of day. The request drops it when it formats
            // the dates as yyyy-MM-dd.
            FormDateTo = DateTime.Now;
            FormDateFrom = DateTime.Now.AddDays(-7);
            SetMinMaxDateRange();
            // The first load is queued on the main thread, so its property changes are raised
            // there.
            Device.BeginInvokeOnMainThread(() =>
            {
                LoadTranscReports();
            });
            _st = new StoppableTimer(TimeSpan.FromSeconds(3), () =>
            {
                LoadTranscReports();
            });
        }


        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Keeps the start at least a day before the end and both within the last month. With the
        /// defaults (from = today-7, to = today), the start picker may reach at most today-1 and
        /// the end picker no earlier than today-6. The start can't go before one month ago, and the
        /// end can't pass now.
        /// </summary>
        private void SetMinMaxDateRange()
        {
            MaxStartDate = FormDateTo.AddDays(-1);
            MinEndDate = FormDateFrom.AddDays(1);

            // These outer bounds follow the clock and move each time the method runs.
            MaxEndDate = DateTime.Now;
            MinStartDate = DateTime.Now.AddMonths(-1);
        }



        private bool _isBusy;
        private System.Collections.ObjectModel.ObservableCollection<TicketHistory> _depoHistory;

        public System.Collections.ObjectModel.ObservableCollection<TicketHistory> DepositHistories
        {
            get => _depoHistory;
            set => SetProperty(ref _depoHistory, value);
        }


        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private bool _isNoData;

        /// <summary>
        /// True when the list is null or empty after a load, whether the load succeeded or failed.
        /// </summary>
        public bool IsNoData
        {

            get => _isNoData;
            set => SetProperty(ref _isNoData, value);
        }

        private DateTime _formDateFrom;
        private DateTime _formDateTo;
        private DateTime _maxStartDate;
        private DateTime _minStartDate;
        private DateTime _maxEndDate;
        private DateTime _minEndDate;
        private DelegateCommand _onRefresh;
        private DelegateCommand<object> _startDateChanged;
        private DelegateCommand<object> _endDateChanged;
        private DelegateCommand<TicketHistory> _transcClicked;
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

        /// <summary>
        /// Pull-to-refresh loads immediately and doesn't wait for the timer.
        /// </summary>
        public DelegateCommand OnRefreshing => _onRefresh ?? (_onRefresh = new DelegateCommand(OnOnRefreshingExecuted));

        void OnOnRefreshingExecuted()
        {
            LoadTranscReports();
        }
        public DelegateCommand<object> StartDateChanged => _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnStartDateChangedExecuted));

        /// <summary>
        /// The argument is only logged, and the limits are recomputed from FormDateFrom and
        /// FormDateTo. Unboxing throws if anything but a DateTime arrives.
        /// </summary>
        void OnStartDateChangedExecuted(object newDate)
        {
            DateTime date = (DateTime)newDate;
            System.Console.WriteLine($"START DATE CHANGED: {date}");

            SetMinMaxDateRange();

            // Stop then Start restarts the three-second timer, so the reload comes from its
            // callback, not from this handler.
            _st.Stop();
            _st.Start(false);
        }

        public DelegateCommand<object> EndDateChanged => _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnEndDateChangedExecuted));

        /// <summary>
        /// Same steps as the start-date handler, for the end picker.
        /// </summary>
        void OnEndDateChangedExecuted(object newDate)
        {
            DateTime date = (DateTime)newDate;
            System.Console.WriteLine($"END DATE CHANGED: {date}");

            SetMinMaxDateRange();
            _st.Stop();
            _st.Start(false);
        }


        public DelegateCommand<TicketHistory> TranscClicked => _transcClicked ?? (_transcClicked = new DelegateCommand<TicketHistory>(OnTranscClickedExecuted));

        private async void OnTranscClickedExecuted(TicketHistory ticket)
        {
            // Returns the text of the tapped button. "Tutup" matches neither prefix below and does
            // nothing, and a null or empty result returns at once.
            string action = await _dialogService.DisplayActionSheetAsync("Opsi", "Tutup", "Batalkan Ticket", "Detail");

            if (string.IsNullOrEmpty(action)) { return; }
            // Buttons are matched by ordinal prefix: "Det" for the detail button and "Bat" for the
            // cancel-ticket button.
            if (action.StartsWith("Det", StringComparison.Ordinal))
            {

                // The TicketHistory itself travels under TopupDetailPageViewModel.TICKET_ID, and
                // that view model copies it into a TopupTicket.
                NavigationParameters param = new NavigationParameters
                {
                    { TopupDetailPageViewModel.TICKET_ID, ticket }
                };

                await _navigationService.NavigateAsync("TopupDetailPage", param);
            }
            else if (action.StartsWith("Bat", StringComparison.Ordinal))
            {
                // A ticket whose status already reads "cancel" is not sent again. The user only
                // gets an alert.
                if (ticket.Status.Equals("cancel"))
                {
                    await _dialogService.DisplayAlertAsync("CANCEL TOPUP", $"Topup sudah dibatalkan", "OK");
                    return;
                }

                var check = await _dialogService.DisplayAlertAsync("CANCEL TOPUP", "Yakin ingin membatalkan Topup deposit ini?", "Ya", "Tidak");

                if (check == true)
                {
                    // Started without awaiting. CancelTicketRequest reports its own outcome
                    // through alerts.
                    CancelTicketRequest(ticket);
                }
            }
        }

        /// <summary>
        /// Cancels any list load still in flight. The cancel request has a token of its own, so a
        /// list load started meanwhile does not abort it. On code 200 the list is reloaded.
        /// Otherwise the server messages are shown serialized as JSON.
        /// </summary>
        async void CancelTicketRequest(TicketHistory ticket)
        {
            if (_ct != null)
            {
                _ct.Cancel();
            }

            // Local source only. The _ct field keeps pointing at the list load it just cancelled.
            var ct = new CancellationTokenSource();
            try
            {
                // Only the client id and the ticket id are sent.
                var param = new { client_id = Constants.ClientId, ticket_id = ticket.Id };
                var response = await _api.TopupDepositeCancel(param, Constants.Authorization, ct.Token);
                if (response.Status.Code == 200)
                {
                    await _dialogService.DisplayAlertAsync("BERHASIL CANCEL", "Topup deposit berhasil dibatalkan", "OK");
                    // A successful cancel reloads the list so the ticket shows its new status.
                    LoadTranscReports();
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal cancel topup, " + JsonConvert.SerializeObject(response.Status.Message), "OK");
                }

            }
            catch (Exception ex)
            {
                // The error is tracked with the serialized Constants.Me attached as a custom
                // property.
                var properties = new System.Collections.Generic.Dictionary<string, string> {
                    { "SAP USER", Newtonsoft.Json.JsonConvert.SerializeObject(Constants.Me) }
                                    };
                Crashes.TrackError(ex, properties);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal cancel topup, errcode: " + ex.Message, "OK");
            }
        }


        /// <summary>
        /// Each call cancels the previous load's token. A superseded load ends in the catch with a
        /// cancellation exception and leaves the busy flag and the list to the newer load.
        /// </summary>
        async void LoadTranscReports()
        {
            if (_ct != null)
            {
                _ct.Cancel();
            }

            // Both the local and the field take the new source. The field lets the next call
            // cancel this one, and the local keeps this call's source for the check in the catch.
            var ct = _ct = new CancellationTokenSource();
            IsBusy = true;

            try
            {
                // Dates go out as yyyy-MM-dd, so the time of day in FormDateFrom and FormDateTo
                // has no effect on the request.
                var param = new { client_id = Services.Constants.ClientId, start_date = FormDateFrom.ToString("yyyy-MM-dd"), end_date = FormDateTo.ToString("yyyy-MM-dd") };
                var response = await _api.GetTopupTicketHistory(param, Constants.Authorization, _ct.Token);
                // A new collection, sorted newest first by CreatedAt, replaces the old one rather
                // than being filled in place.
                DepositHistories = new System.Collections.ObjectModel.ObservableCollection<TicketHistory>(response.Details.TicketHistories.OrderByDescending(x => x.CreatedAt));
                IsBusy = false;
                IsNoData = DepositHistories == null || DepositHistories.Count < 1;

            }
            catch (Exception er)
            {
                // A cancelled load returns silently only when a newer load has replaced _ct.
                // Example: call A starts, then call B. A's cancellation sees ct != _ct and leaves
                // IsBusy and the list to B. A cancellation while still current falls through and
                // is reported like any other error.
                if (er is OperationCanceledException && ct != _ct) return;
                Utils.Utils.SendErrReport(er);
                IsBusy = false;
                // The earlier list is not cleared, so after a failed reload the previous tickets
                // stay visible and IsNoData reflects them.
                IsNoData = DepositHistories == null || DepositHistories.Count < 1;
                if (er is ApiException)
                {
                    try
                    {
                        // The error body is tried as a DepositHistoryModel to show its status
                        // code. If that fails, the HTTP status code is shown instead.
                        DepositHistoryModel errorBody = ((ApiException)er).GetContentAs<DepositHistoryModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN, ERRCODE: ", errorBody.Status.Code + "", "OK");
                    }
                    catch
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + ((ApiException)er).StatusCode, "OK");
                    }
                }
                // Errors other than ApiException get no alert, only the report and this console
                // line.
                Console.WriteLine("GAGAL GET REPORT: " + er.Message);
            }
        }
    }
}
