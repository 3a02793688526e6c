/*
 * Loads one hotel report transaction by id and exposes it for a page to bind to. Navigating to the
 * page passes the id under HOTEL_TRANS_ID. OnNavigatedTo hands it to LoadDetailReport, which
 * cancels any earlier request, calls the report-detail endpoint through a Refit client and
 * publishes the result in CurrentTransaction. IsBusy and LoadingTitle carry the loading state, and
 * a non-200 body status or a request failure shows an alert and navigates back. In the designer,
 * the constructor fills CurrentTransaction from embedded sample JSON instead.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Services;
using TorvoNex.Services.API;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Utils;
using Xamarin.Forms;
namespace TorvoNex.ViewModels.Hotel
{
    /// <summary>
    /// Prism calls OnNavigatedTo and OnNavigatedFrom through INavigatedAware, and BindableBase's
    /// SetProperty raises PropertyChanged only when a value actually changes.
    /// </summary>
    public class HotelReportDetailPageViewModel : BindableBase, INavigatedAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Built once in the constructor; every request sends the client id and the authorization
        /// constant.
        /// </summary>
        private readonly IGrassAPI _api;

        /// <summary>
        /// Starts true from the constructor, so the page shows loading until the first load
        /// finishes, fails or design mode clears it.
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// Replaced on each LoadDetailReport call, so a newer call can cancel the request of an
        /// older one still in flight.
        /// </summary>
        private CancellationTokenSource _ct;

        private HotelReportTransactions _curtrans;

        /// <summary>
        /// The sender must store the id as a string, because OnNavigatedTo reads it with
        /// GetValue&lt;string&gt;.
        /// </summary>
        public static readonly string HOTEL_TRANS_ID = "hotel.trans.id";

        public HotelReportDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            // Set before any navigation so the page opens in its busy state.
            this.IsBusy = true;
            // Refit hands a failed connection or a timeout over unwrapped, as the handlers below
            // expect.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });
            // True only in the XAML previewer, where the sample gives the bindings data without a
            // network call.
            if (DesignMode.IsDesignModeEnabled)
            {
                this.IsBusy = false;
                var sampleText = "{" +
                                 "    \"status\": {" +
                                 "        \"code\": 200," +
                                 "        \"confirm\": \"success\"," +
                                 "        \"message\": [" +
                                 "            \"Berhasil mendapatkan detail report\"" +
                                 "        ]" +
                                 "    }," +
                                 "    \"details\": {" +
                                 "        \"transactions\": {" +
                                 "            \"id\": 1526141," +
                                 "            \"created_at\": \"2018-09-20 13:49:01\"," +
                                 "            \"updated_at\": \"2018-09-20 13:49:02\"," +
                                 "            \"checkin\": \"2018-11-01\"," +
                                 "            \"checkout\": \"2018-11-02\"," +
                                 "            \"adt\": 3," +
                                 "            \"chd\": 1," +
                                 "            \"inf\": 0," +
                                 "            \"room\": 1," +
                                 "            \"total_fare\": 670000," +
                                 "            \"nta\": 630000," +
                                 "            \"nra\": 30000," +
                                 "            \"pr\": 0," +
                                 "            \"status\": \"process\"," +
                                 "            \"device\": \"android\"," +
                                 "            \"hotel_name\": \"Prama Grand Preanger\"," +
                                 "            \"commission\": {" +
                                 "                \"nra\": 30000," +
                                 "                \"pusat\": 10000," +
                                 "                \"nrc\": 10000," +
                                 "                \"np\": \"0.00000\"," +
                                 "                \"fsb\": 10000," +
                                 "                \"member\": 10000," +
                                 "                \"share\": 0," +
                                 "                \"upline\": 0" +
                                 "            }," +
                                 "            \"hotel_rooms\": [" +
                                 "                {" +
                                 "                    \"name\": \"SUPERIOR\"," +
                                 "                    \"bed\": \"Single\"," +
                                 "                    \"board\": \"Bed and Breakfast\"" +
                                 "                }," +
                                 "{" +
                                 "                    \"name\": \"JUNIOR\"," +
                                 "                    \"bed\": \"Double\"," +
                                 "                    \"board\": \"Bed and Lunch\"" +
                                 "                }," +
                                 "{" +
                                 "                    \"name\": \"PRIORITY\"," +
                                 "                    \"bed\": \"Single\"," +
                                 "                    \"board\": \"Bed and Breakfast + Spa\"" +
                                 "                }" +
                                 "            ]," +
                                 "            \"hotel_guest\": {" +
                                 "                \"title\": \"MR\"," +
                                 "                \"name\": \"Budi Santoso\"," +
                                 "                \"type\": \"adt\"," +
                                 "                \"phone\": \"08000000000\"" +
                                 "            }," +
                                 "            \"guest_note\": null," +
                                 "            \"voucher\": {" +
                                 "                \"transaction_number\": \"HTL180920350151\"," +
                                 "                \"res\": \"DEQGKDISBNA7WH\"," +
                                 "                \"voucher\": \"VBMA1608235\"" +
                                 "            }" +
                                 "        }" +
                                 "    }" +
                                 "}";
                // Uses the same model as a live response, so the previewer exercises the same
                // bindings; fields missing from the JSON keep their defaults.
                var sample = JsonConvert.DeserializeObject<HotelTransDetailModel>(sampleText);
                this.CurrentTransaction = sample.Details.Transactions;
            }
        }

        public bool IsBusy
        {
            get
            {
                return this._isBusy;
            }
            set
            {
                SetProperty(ref this._isBusy, value, "IsBusy");
            }
        }

        /// <summary>
        /// Being async void, the caller cannot await this or observe its exceptions, so failures
        /// are handled in the catch clauses here.
        /// </summary>
        public async void LoadDetailReport(string id)
        {
            // Example: ids A then B arrive quickly; A's token is cancelled, its await throws
            // TaskCanceledException, the silent clause catches it, and only B's result reaches
            // CurrentTransaction.
            if (this._ct != null)
            {
                this._ct.Cancel();
            }
            this._ct = new CancellationTokenSource();
            // Captured locally so the catch filter checks this call's token, not one a later call
            // has stored in _ct.
            var token = this._ct.Token;
            this.LoadingTitle = "Memuat Detail Transaksi";
            this.IsBusy = true;
            try
            {
                // Refit sends this anonymous object's client_id and id as the request parameters.
                var param = new
                {
                    client_id = Constants.ClientId,
                    id = id
                };
                System.Console.WriteLine("LOADING DETAIL: " + JsonConvert.SerializeObject(param));
                var res = await this._api.GetHotelReportDetail(param, Constants.Authorization, _ct.Token);
                // Cleared before the status check so the alert is not shown under the loading
                // indicator.
                this.IsBusy = false;
                // This is the status in the response body; a failing HTTP status surfaces as
                // ApiException instead.
                if (res.Status.Code != 200)
                {
                    // An empty message list or a null first entry shows an empty message.
                    await this._dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message.FirstOrDefault() ?? "", "OK");
                    // The page has nothing to show after a failed load, so it returns to the
                    // previous page.
                    await this._navigationService.GoBackAsync();
                    return;
                }

                // SetProperty raises the change notification, so bound views refresh.
                this.CurrentTransaction = res.Details.Transactions;
            }
            catch (ApiException ex)
            {
                // Refit throws ApiException for a non-success HTTP status; Content is the response
                // body, which can be null, hence the ?? "".
                Utils.Utils.SendErrReport(ex);
                this.IsBusy = false;
                System.Console.WriteLine("API ERROR: " + ex.Content);
                await this._dialogService.DisplayAlertAsync("KESALAHAN", ex.Content ?? "", "OK");
                await this._navigationService.GoBackAsync();
            }
            catch (TaskCanceledException) when (token.IsCancellationRequested)
            {
                // A cancelled request was replaced by a newer load, which owns the busy flag, so
                // no alert is shown and the page stays put. A timeout is handled just below.
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // Reached for connection failures and for a TaskCanceledException whose token was
                // not cancelled, meaning a timeout; this works only because the filtered clause
                // above comes first.
                Utils.Utils.SendErrReport(ex);
                this.IsBusy = false;
                System.Console.WriteLine("HTTP ERROR: " + ex.Message);
                await this._dialogService.DisplayAlertAsync("KESALAHAN", " " + ex.Message, "OK");
                await this._navigationService.GoBackAsync();
            }
            catch (WebException ex)
            {
                // Shows connectivity text ahead of the exception message and then returns to the
                // previous page.
                Utils.Utils.SendErrReport(ex);
                this.IsBusy = false;
                System.Console.WriteLine("HTTP ERROR: " + ex.Message);
                await this._dialogService.DisplayAlertAsync("KESALAHAN","Tidak dapat terhubung ke Internet. " + ex.Message, "OK");
                await this._navigationService.GoBackAsync();
            }
        }

        private string _loadingTitle;

        public string LoadingTitle
        {
            get => _loadingTitle;
            // SetProperty takes the property name from CallerMemberName; IsBusy passes it
            // explicitly with the same effect.
            set => SetProperty(ref _loadingTitle, value);
        }

        /// <summary>
        /// Null until a load succeeds (outside design mode), so bindings must tolerate null.
        /// </summary>
        public HotelReportTransactions CurrentTransaction
        {
            get => _curtrans;
            set => SetProperty(ref _curtrans, value);
        }


        /// <summary>
        /// Left empty, so leaving the page neither cancels a pending load nor clears state.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Prism returns the default, null, when the key is absent.
            var id = parameters.GetValue<string>(HOTEL_TRANS_ID);
            // Without an id no request is sent, and IsBusy keeps its constructor value of true.
            if (id != null)
            {
                // Not awaited, so navigation continues while the load runs.
                LoadDetailReport(id);
            }
        }
    }
}
