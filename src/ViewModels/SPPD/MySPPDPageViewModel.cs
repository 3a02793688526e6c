/*
 * Loads the SPPD requests that fall inside a from/to date window from IGrassAPI and exposes them
 * as RequestDinas, newest first. The constructor sets a seven-day window ending now, derives the
 * calendar bounds from it, builds _st with LoadSppdRequest as its callback, and starts a first
 * load at once. The date-change commands recompute the bounds and stop and restart _st, while
 * pull-to-refresh calls LoadSppdRequest directly. Every load cancels the one before it through the
 * shared _ct, so IsBusy and IsNoData follow the latest load. Selecting a request navigates to
 * SppdAirlinePage and passes the whole item along.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Services;
using TorvoNex.Services.API;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Refit;
using static TorvoNex.Models.SPPD.SPPDModel;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.SPPD
{
    public class MySPPDPageViewModel : BindableBase
    {

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;



        public MySPPDPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            // Refit hands a failed connection or a timeout over unwrapped, as the load's catches
            // expect.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });

            // The sample JSON is only deserialized when a designer hosts the view model, so the
            // preview has rows to show; at runtime RequestDinas stays null until the first
            // successful load assigns it.
            if (DesignMode.IsDesignModeEnabled)
            {
                var data = @"{
    ""status"": {
        ""code"": 200,
        ""confirm"": ""success"",
        ""message"": [
            ""Berhasil mendapatkan data""
        ]
    },
    ""details"": [
        {
            ""id"": 45,
            ""odr_number"": ""TMC"",
            ""sppd_number"": ""SPPD-000003\t"",
            ""work_description"": ""test"",
            ""branch_office"": ""CGK"",
            ""cost_center"": ""CGK"",
            ""request_source"": ""AP1"",
            ""invoice_number"": ""0"",
            ""status"": ""waiting"",
            ""created_at"": ""2019-01-07 08:40:30"",
            ""updated_at"": ""2019-01-07 08:40:30"",
            ""deleted_at"": null,
            ""user_processed"": ""n/a"",
            ""airlines"": [
                {
                    ""id"": 43,
                    ""depart_return_id"": ""d"",
                    ""origin"": ""CGK"",
                    ""destination"": ""SUB"",
                    ""departure_date"": ""2017-12-21"",
                    ""airlines_booking_id"": null,
                    ""issued_date"": null,
                    ""status"": ""unprocessed""
                },
                {
                    ""id"": 44,
                    ""depart_return_id"": ""r"",
                    ""origin"": ""SUB"",
                    ""destination"": ""CGK"",
                    ""departure_date"": ""2017-12-23"",
                    ""airlines_booking_id"": null,
                    ""issued_date"": null,
                    ""status"": ""unprocessed""
                }
            ],
            ""hotels"": [
                {
                    ""id"": 13,
                    ""checkin"": ""2017-12-21"",
                    ""checkout"": ""2017-12-23"",
                    ""bed_type"": ""Single"",
                    ""hotels_booking_id"": null,
                    ""issued_date"": null,
                    ""city_details"": {
                        ""id"": ""WSASIDSUB"",
                        ""city"": ""Surabaya"",
                        ""international"": ""0"",
                        ""country"": ""Indonesia""
                    },
                    ""status"": ""unprocessed""
                }
            ],
            ""paxes"": [
                {
                    ""employee_number"": ""APH-00008"",
                    ""title"": ""MR"",
                    ""first_name"": ""Rudi"",
                    ""last_name"": "" Hartono, Jr"",
                    ""identity_number"": ""0"",
                    ""birth_date"": ""1977-03-09"",
                    ""position"": ""Information Technology Manager"",
                    ""position_group"": """",
                    ""position_class"": """",
                    ""work_unit"": ""Information Technology"",
                    ""work_location"": ""Kantor Pusat"",
                    ""employee_category"": null,
                    ""email"": ""rudi.h@example.com"",
                    ""phone"": ""080000000000""
                }
            ]
        },
        {
            ""id"": 46,
            ""odr_number"": ""TMC"",
            ""sppd_number"": ""SPPD-000004\t"",
            ""work_description"": ""test"",
            ""branch_office"": ""CGK"",
            ""cost_center"": ""CGK"",
            ""request_source"": ""AP1"",
            ""invoice_number"": ""0"",
            ""status"": ""waiting"",
            ""created_at"": ""2019-01-07 08:42:39"",
            ""updated_at"": ""2019-01-07 08:42:39"",
            ""deleted_at"": null,
            ""user_processed"": ""n/a"",
            ""airlines"": [
                {
                    ""id"": 45,
                    ""depart_return_id"": ""d"",
                    ""origin"": ""CGK"",
                    ""destination"": ""SUB"",
                    ""departure_date"": ""2019-02-01"",
                    ""airlines_booking_id"": null,
                    ""issued_date"": null,
                    ""status"": ""unprocessed""
                },
                {
                    ""id"": 46,
                    ""depart_return_id"": ""r"",
                    ""origin"": ""SUB"",
                    ""destination"": ""CGK"",
                    ""departure_date"": ""2019-02-03"",
                    ""airlines_booking_id"": null,
                    ""issued_date"": null,
                    ""status"": ""unprocessed""
                }
            ],
            ""hotels"": [
                {
                    ""id"": 14,
                    ""checkin"": ""2017-12-21"",
                    ""checkout"": ""2017-12-23"",
                    ""bed_type"": ""Single"",
                    ""hotels_booking_id"": null,
                    ""issued_date"": null,
                    ""city_details"": {
                        ""id"": ""WSASIDSUB"",
                        ""city"": ""Surabaya"",
                        ""international"": ""0"",
                        ""country"": ""Indonesia""
                    },
                    ""status"": ""unprocessed""
                }
            ],
            ""paxes"": [
                {
                    ""employee_number"": ""APH-00008"",
                    ""title"": ""MR"",
                    ""first_name"": ""Rudi"",
                    ""last_name"": "" Hartono, Jr"",
                    ""identity_number"": ""0"",
                    ""birth_date"": ""1977-03-09"",
                    ""position"": ""Information Technology Manager"",
                    ""position_group"": """",
                    ""position_class"": """",
                    ""work_unit"": ""Information Technology"",
                    ""work_location"": ""Kantor Pusat"",
                    ""employee_category"": null,
                    ""email"": ""rudi.h@example.com"",
                    ""phone"": ""080000000000""
                }
            ]
        }
    ]
}";

                var result = JsonConvert.DeserializeObject<DinasRequstModel>(data);
                // The design-time details go in unsorted, unlike the runtime path, which orders
                // them by CreatedAt.
                RequestDinas = new ObservableCollection<RequestDinasDetail>(result.Details);
            }

            // The default window is the last seven days at the current time of day: opened on day
            // D, FormDateFrom is D−7 and FormDateTo is D, and the time part is dropped when the
            // request is built.
            FormDateTo = DateTime.Now;
            FormDateFrom = DateTime.Now.AddDays(-7);

            // This has to run after both dates are set, because every bound except MaxEndDate and
            // MinStartDate is derived from them.
            SetMinMaxDateRange();

            // _st has to exist before either date command can run, since both handlers call Stop
            // and Start on it with no null check.
            _st = new StoppableTimer(TimeSpan.FromSeconds(3), LoadSppdRequest);

            // The first load runs right away instead of going through _st.
            LoadSppdRequest();
        }


        private DelegateCommand<object> _startDateChanged;

        /// <summary>
        /// The command is created on first access and then reused for every later access.
        /// </summary>
        public DelegateCommand<object> StartDateChanged =>
            _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnStartDateChangedExecuted));


        /// <summary>
        /// The argument is only logged. The bounds and the next load read FormDateFrom and
        /// FormDateTo, so the binding has to have updated them already. An argument that is not a
        /// boxed DateTime, null included, makes the cast throw before anything else runs.
        /// </summary>
        private void OnStartDateChangedExecuted(object newDate)
        {
            var date = (DateTime) newDate;

            Console.WriteLine($"START DATE CHANGED: {date}");
            SetMinMaxDateRange();

            // The reload goes through _st, which is stopped and then started with false, rather
            // than through a direct call to LoadSppdRequest.
            _st.Stop();
            _st.Start(false);
        }


        private DelegateCommand<object> _endDateChanged;

        public DelegateCommand<object> EndDateChanged =>
            _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnEndDateChangedExecuted));



        /// <summary>
        /// Works like the start-date handler, this time for the end date. The argument again only
        /// feeds the log line, and it has to be a DateTime or the cast throws.
        /// </summary>
        private void OnEndDateChangedExecuted(object newDate)
        {
            var date = (DateTime) newDate;
            Console.WriteLine($"END DATE CHANGED: {date}");
            SetMinMaxDateRange();


            _st.Stop();
            _st.Start(false);

        }


        private DelegateCommand<RequestDinasDetail> _onDinasSelected;

        public DelegateCommand<RequestDinasDetail> OnDinasSelected =>
            _onDinasSelected ?? (_onDinasSelected = new DelegateCommand<RequestDinasDetail>(OnOnDinasSelectedExecuted));

        /// <summary>
        /// A null item throws at the log line, before any navigation starts.
        /// </summary>
        private async void OnOnDinasSelectedExecuted(RequestDinasDetail dinasDetail)
        {
            Console.WriteLine("SELECTED: " + dinasDetail.SppdNumber);

            // The whole RequestDinasDetail is passed, keyed by the constant that
            // SppdAirlinePageViewModel declares.
            var param = new NavigationParameters {{SppdAirlinePageViewModel.SPPD_DETAIL, dinasDetail}};

            await _navigationService.NavigateAsync("SppdAirlinePage", param);
        }


        private DelegateCommand _onRefresh;
        public DelegateCommand OnRefreshing =>
            _onRefresh ?? (_onRefresh = new DelegateCommand(OnOnRefreshingExecuted));

        /// <summary>
        /// Refresh skips _st and loads immediately, which also cancels any load still in flight.
        /// </summary>
        private void OnOnRefreshingExecuted()
        {
            LoadSppdRequest();
        }


        private bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// Holds the token source of the newest load. Each call to LoadSppdRequest cancels the
        /// previous source and replaces it.
        /// </summary>
        private CancellationTokenSource _ct;

        private bool _isNoData;

        public bool IsNoData
        {
            get => _isNoData;
            set => SetProperty(ref _isNoData, value);
        }

        /// <summary>
        /// Because this is async void, none of its callers (the constructor, the refresh command
        /// and _st's callback) can await it. Overlapping runs are kept apart only through _ct.
        /// </summary>
        private async void LoadSppdRequest()
        {
            // Cancelling the previous source is how an older load learns it has been superseded;
            // its catch then checks its own captured token.
            if (_ct != null)
                _ct.Cancel();

            _ct = new CancellationTokenSource();
            // The token is captured locally because a newer load may replace _ct before this one
            // finishes, and the cancellation catch has to test this load's own token.
            var ct = _ct.Token;

            IsBusy = true;


            try
            {
                // Both dates are formatted as yyyy-MM-dd, so only whole days are sent. A window
                // from D−7 at 10:00 to D at 10:00 is sent as from D−7 to D.
                var req =
                    new
                    {
                        client_id = Constants.ClientId,
                        from = FormDateFrom.ToString("yyyy-MM-dd"),
                        to = FormDateTo.ToString("yyyy-MM-dd")
                    };

                Console.WriteLine("res data: " + JsonConvert.SerializeObject(req));

                var response = await _api.GetSppdRequest(req, Constants.Authorization, _ct.Token);

                Console.WriteLine("REP RES: " + JsonConvert.SerializeObject(response));

                // Cleared before the status check, so the busy indicator stops even when the
                // server reports an error.
                IsBusy = false;

                // A payload code other than 200 shows the first message and returns, leaving
                // RequestDinas and IsNoData as they were.
                if (response.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "",
                        "OK");
                    return;
                }

                // A fresh collection replaces the old one instead of being changed in place, and
                // descending CreatedAt puts the newest request first.
                RequestDinas =
                    new ObservableCollection<RequestDinasDetail>(
                        response.Details.OrderByDescending(x =>
                            x.CreatedAt));

                // RequestDinas was just assigned, so this is true only when the server returned no
                // details.
                IsNoData = (RequestDinas == null || RequestDinas.Count < 1);
            }
            catch (ApiException apiEx)
            {
                // Refit raises ApiException for an HTTP error status; the alert shows the response
                // body, or an empty text when there is none.
                Utils.Utils.SendErrReport(apiEx);
                IsBusy = false;
                // The earlier list stays on screen after a failure, so IsNoData is recomputed from
                // whatever is still shown.
                IsNoData = (RequestDinas == null || RequestDinas.Count < 1);
                Xamarin.Forms.DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("API ERROR: " + apiEx.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", apiEx.Content ?? "", "OK");
            }
            catch (TaskCanceledException cancelEx)
            {
                // A newer load cancelled this one and owns IsBusy and the list. A timeout cancels
                // no token of ours and is reported like the other errors.
                if (ct.IsCancellationRequested)
                    return;
                // Reached only for a cancellation this load did not request, such as a timeout.
                // Its message is reported and shown like the other errors.
                Utils.Utils.SendErrReport(cancelEx);
                IsBusy = false;
                IsNoData = (RequestDinas == null || RequestDinas.Count < 1);
                Xamarin.Forms.DependencyService.Get<IMessage>().Hide();
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + cancelEx.Message, "OK");
            }
            catch (System.Net.Http.HttpRequestException httpEx)
            {

                // Since the transport factory passes exceptions through as they are, connection
                // failures arrive here directly rather than wrapped in an ApiException.
                Utils.Utils.SendErrReport(httpEx);
                IsBusy = false;
                IsNoData = (RequestDinas == null || RequestDinas.Count < 1);
                Xamarin.Forms.DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("HTTP ERROR: " + httpEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + httpEx.Message, "OK");
            }
            catch (System.Net.WebException webEx)
            {
                // Handled the same way as the other failures, except that the alert prefixes the
                // message with a no-internet notice.
                Utils.Utils.SendErrReport(webEx);
                IsBusy = false;
                IsNoData = (RequestDinas == null || RequestDinas.Count < 1);
                Xamarin.Forms.DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("HTTP ERROR: " + webEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + webEx.Message, "OK");
            }
        }



        /// <summary>
        /// SET MIN AND MAX RANGE TO CALENDAR FOR HISTORY FILTER
        /// </summary>
        private void SetMinMaxDateRange()
        {
            // Keeps the start date at least one day before the end date. With from = D−7 and to =
            // D, the start picker can go up to D−1 and the end picker can go down to D−6.
            MaxStartDate = FormDateTo.AddDays(-1);
            MinEndDate = FormDateFrom.AddDays(1);
            // The end date can't pass the current moment, and the start date can't go back more
            // than one month from it; both limits are taken at call time, so they move with each
            // date change.
            MaxEndDate = DateTime.Now;
            MinStartDate = DateTime.Now.AddMonths(-1);
        }


        private DateTime _formDateFrom;

        /// <summary>
        /// Setting this alone does not reload anything; only the date-changed commands restart _st.
        /// </summary>
        public DateTime FormDateFrom
        {
            get { return _formDateFrom; }
            set { SetProperty(ref _formDateFrom, value); }
        }

        private DateTime _formDateTo;

        public DateTime FormDateTo
        {
            get { return _formDateTo; }
            set { SetProperty(ref _formDateTo, value); }
        }


        private DateTime _maxStartDate;

        public DateTime MaxStartDate
        {
            get { return _maxStartDate; }
            set { SetProperty(ref _maxStartDate, value); }
        }

        private DateTime _minStartDate;

        public DateTime MinStartDate
        {
            get { return _minStartDate; }
            set { SetProperty(ref _minStartDate, value); }
        }

        private DateTime _maxEndDate;

        public DateTime MaxEndDate
        {
            get { return _maxEndDate; }
            set { SetProperty(ref _maxEndDate, value); }
        }

        private DateTime _minEndDate;

        public DateTime MinEndDate
        {
            get { return _minEndDate; }
            set { SetProperty(ref _minEndDate, value); }
        }


        /// <summary>
        /// Created in the constructor with a three-second span and LoadSppdRequest as its callback.
        /// </summary>
        private StoppableTimer _st;


        private ObservableCollection<RequestDinasDetail> _requestDinas;

        /// <summary>
        /// Replaced as a whole on each successful load, which raises a change notification for the
        /// entire list.
        /// </summary>
        public ObservableCollection<RequestDinasDetail> RequestDinas
        {
            get => _requestDinas;
            set => SetProperty(ref _requestDinas, value);
        }
    }
}
