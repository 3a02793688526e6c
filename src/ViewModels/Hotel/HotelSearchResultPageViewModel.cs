/*
 * Shows a paged list of hotel search results. OnNavigatedTo receives a search query and starts the
 * first fetch over a Refit API client, and later pages are appended to a bound
 * ObservableCollection. LoadingHotel is the one fetch path: the sort action sheet, the keyword
 * submit, the scroll command and navigation all call it with different keyword, next and sort
 * arguments. It chooses one of four API calls from those arguments and the stored NextCode.
 * NextCode, IsBusy, CanLoadMore and the current CancellationTokenSource are shared across calls:
 * each new call cancels the previous one, and only the newest call resets the paging flags when it
 * finishes. Selecting an item opens the detail page with that hotel and the stored query.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using TorvoNex.Services.API;
using TorvoNex.Models.APIModels.Hotel;
using Newtonsoft.Json;
using TorvoNex.Services;
using TorvoNex.ViewModels.Flight;

namespace TorvoNex.ViewModels.Hotel
{
    /// <summary>
    /// Prism calls OnNavigatedTo through INavigatedAware, and outside the designer nothing loads
    /// until that call supplies a query.
    /// </summary>
    public class HotelSearchResultPageViewModel : BindableBase, INavigatedAware
    {
        private INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Refit client built once per view model in the constructor; all four search calls in
        /// LoadingHotel go through it.
        /// </summary>
        private readonly IGrassAPI _api;
        
        private DelegateCommand _sortAction;

        /// <summary>
        /// Starts as an empty collection so the Clear and Add calls in the commands work before any
        /// response arrives.
        /// </summary>
        private ObservableCollection<HotelItem> _hotelResult = new ObservableCollection<HotelItem>();
        /// <summary>
        /// Starts true, but the scroll handler also requires more than one item, so paging cannot
        /// begin before the first page is shown.
        /// </summary>
        private bool _canLoadMore = true;
        private bool _isBusy;
        /// <summary>
        /// Starts empty rather than null because OnOnSearchSubmitedExecuted reads its Length
        /// directly.
        /// </summary>
        private string _hotelSearchKeyword = "";
        private string _title = "Hasil Pencarian";
        private bool _loadmoreVisible;

        /// <summary>
        /// Only builds the API client and, in the designer, fills sample data; the real first load
        /// waits for OnNavigatedTo.
        /// </summary>
        public HotelSearchResultPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            // init api; Refit hands a failed connection or a timeout over unwrapped, as the
            // handlers below expect.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });

            // Set before any data exists so the page shows as busy until the first response from
            // the load started in OnNavigatedTo clears it.
            IsBusy = true;
            // In the XAML designer there is no navigation or network, so the list is filled from
            // an embedded sample response instead.
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                IsBusy = false;
                // Sample body with the same shape HotelSearchModel reads: a status block with code
                // and messages, and a details block with a next cursor and a hotel array.
                var dummyJSON = "{  \"status\": {    \"code\": 200,    \"confirm\": \"success\",    \"message\": [      \"Success search hotel\"    ]  },  \"details\": {    \"des\": \"WSASIDBDO\",    \"checkin\": \"2018-09-20\",    \"checkout\": \"2018-09-23\",    \"room\": \"1\",    \"adt\": \"2\",    \"chd\": \"1\",    \"jml\": \"20\",    \"next\": \"1287871\",    \"hotels\": [      {        \"name\": \"Grand Mercure Bandung Setiabudi\",        \"address\": \"Jl Dr Setiabudi No 269, Setiabudi, Bandung, Indone  \",        \"star\": \"5\",        \"kurs\": \"IDR\",        \"price\": 978263.33333333,        \"nta\": \"938263.33333333\",        \"image\": \"hotel.travel-media.example/storage/images/grand-mercure-bandung-setiabudi/thumb/xGBQXlh4edtaiXrQO3XY2DB8XRoI6F.jpeg\",        \"selectedID\": \"1287852\",        \"EstimationPrice\": 968263.33333333      },      {        \"name\": \"Aryaduta Bandung (Formerly Hyatt Regency Bandung)\",        \"address\": \"Jl. Sumatera No. 51 PO Box 1431 \",        \"star\": \"5\",        \"kurs\": \"IDR\",        \"price\": 1064085,        \"nta\": \"1024085\",        \"image\": \"hotel.travel-media.example/storage/images/aryaduta-bandung-formerly-hyatt-regency-bandung/thumb/zIVPBrYwXRYmtJCFcKbWJHVS9qUTXS.jpeg\",        \"selectedID\": \"1287853\",        \"EstimationPrice\": 1054085      },      {        \"name\": \"Sheraton Bandung and Towers\",        \"address\": \"Jl. Ir H Juanda No. 390  \",        \"star\": \"5\",        \"kurs\": \"IDR\",        \"price\": 1328594.6666667,        \"nta\": \"1288594.6666667\",        \"image\": \"hotel.travel-media.example/storage/images/sheraton-bandung-and-towers/thumb/T2qb5Q5qrWwd3Tj9goVbvoNMDxcMUu.jpeg\",        \"selectedID\": \"1287854\",        \"EstimationPrice\": 1318594.6666667      },      {        \"name\": \"The Papandayan Bandung\",        \"address\": \"JI. Jend. Gatot Subroto 83  \",        \"star\": \"5\",        \"kurs\": \"IDR\",        \"price\": 1362963,        \"nta\": \"1322963\",        \"image\": \"hotel.travel-media.example/storage/images/the-papandayan-bandung/thumb/aRmvsO4yjFbFZAQqmWedlh5BdchsD0.jpeg\",        \"selectedID\": \"1287855\",        \"EstimationPrice\": 1352963      },      {        \"name\": \"Crowne Plaza Bandung\",        \"address\": \"Jalan Lembong No. 19  \",        \"star\": \"5\",        \"kurs\": \"IDR\",        \"price\": 1460486.6666667,        \"nta\": \"1420486.6666667\",        \"image\": \"hotel.travel-media.example/storage/images/crowne-plaza-bandung/thumb/5mikZHsaZc9UuWXbPY2d8QS6UFC5O5.jpeg\",        \"selectedID\": \"1287856\",        \"EstimationPrice\": 1450486.6666667      },      {        \"name\": \"Hilton Bandung\",        \"address\": \"HOS Tjokroaminoto No. 41-43  \",        \"star\": \"5\",        \"kurs\": \"IDR\",        \"price\": 1856318.3333333,        \"nta\": \"1816318.3333333\",        \"image\": \"hotel.travel-media.example/storage/images/hilton-bandung/thumb/B9fzHC5XAS0FX7E0J4xn4OXjvBztEc.jpeg\",        \"selectedID\": \"1287857\",        \"EstimationPrice\": 1846318.3333333      },      {        \"name\": \"The Trans Luxury Hotel\",        \"address\": \"Jl. Gatot Subroto No.289  \",        \"star\": \"5\",        \"kurs\": \"IDR\",        \"price\": 2154626.3333333,        \"nta\": \"2114626.3333333\",        \"image\": \"hotel.travel-media.example/storage/images/the-trans-luxury-hotel/thumb/5h1vZE5EIxKh7NmqzEODIpvmxazHLR.jpeg\",        \"selectedID\": \"1287858\",        \"EstimationPrice\": 2144626.3333333      },      {        \"name\": \"GH Universal Bandung\",        \"address\": \" \",        \"star\": \"5\",        \"kurs\": \"IDR\",        \"price\": 1466666.6666667,        \"nta\": \"1426666.6666667\",        \"image\": \"hotel.travel-media.example/storage/images/default-hotel/thumb/jB034KleSAYbMPStdtS4gu4T1guKDX.jpeg\",        \"selectedID\": \"1287859\",        \"EstimationPrice\": 1456666.6666667      },      {        \"name\": \"Moxy Hotel Bandung\",        \"address\": \" \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 706123.66666667,        \"nta\": \"666123.66666667\",        \"image\": \"hotel.travel-media.example/storage/images/moxy-hotel-bandung/thumb/PYhwC5BqbuX0yZza3ECTCs2Emm0MYf.jpeg\",        \"selectedID\": \"1287860\",        \"EstimationPrice\": 696123.66666667      },      {        \"name\": \"Grand Asrilia Hotel Convention and Restaurant\",        \"address\": \"Jl. Pelajar Pejuang ‘45 No. 123.  \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 709845.66666667,        \"nta\": \"669845.66666667\",        \"image\": \"hotel.travel-media.example/storage/images/grand-asrilia-hotel-convention-and-restaurant/thumb/3Ibbmf7Qws3fj9lPLnhIBohBjq7izc.jpeg\",        \"selectedID\": \"1287861\",        \"EstimationPrice\": 699845.66666667      },      {        \"name\": \"Sheo Resort Bandung\",        \"address\": \"Jl.Ciumbuleuit No 152  \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 717253.33333333,        \"nta\": \"677253.33333333\",        \"image\": \"hotel.travel-media.example/storage/images/grand-ardjuna-bandung-formerly-sheo-resort/thumb/S7PVjOs2LhyxMQyhllW1bdxvOBQhKf.jpeg\",        \"selectedID\": \"1287862\",        \"EstimationPrice\": 707253.33333333      },      {        \"name\": \"Grand Tebu\",        \"address\": \"Jl.LLRE Martadinata No.207 Riau  \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 724758.33333333,        \"nta\": \"684758.33333333\",        \"image\": \"hotel.travel-media.example/storage/images/grand-tebu/thumb/9jLfTHSq662IYUwDlpo8dBFUw1FMqi.jpeg\",        \"selectedID\": \"1287863\",        \"EstimationPrice\": 714758.33333333      },      {        \"name\": \"Mercure Bandung City Center\",        \"address\": \" \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 725000,        \"nta\": \"685000\",        \"image\": \"hotel.travel-media.example/storage/images/mercure-bandung-city-center/thumb/VPknajVcqIyz6mr8D6S9O79XvM4OHo.jpeg\",        \"selectedID\": \"1287864\",        \"EstimationPrice\": 715000      },      {        \"name\": \"Aston Tropicana Hotel Bandung\",        \"address\": \"Jl. Cihampelas 125 - 129  Bandung\",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 754874,        \"nta\": \"714874\",        \"image\": \"hotel.travel-media.example/storage/images/aston-tropicana-hotel-bandung/thumb/7fzCIrSMmR1N8trn206WvbLMUAVHdo.jpeg\",        \"selectedID\": \"1287865\",        \"EstimationPrice\": 744874      },      {        \"name\": \"Galeri Ciumbuleuit and Apartment\",        \"address\": \"Jl. Ciumbuleuit No. 42A  Bandung\",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 762639,        \"nta\": \"722639\",        \"image\": \"hotel.travel-media.example/storage/images/galeri-ciumbuleuit-and-apartment/thumb/rY20MsexygERNxwYMumDVoqamP4LFA.jpeg\",        \"selectedID\": \"1287866\",        \"EstimationPrice\": 752639      },      {        \"name\": \"Gino Feruci Kebon Jati Bandung\",        \"address\": \"Jl. Kebon Jati No. 71-75  \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 776512.33333333,        \"nta\": \"736512.33333333\",        \"image\": \"hotel.travel-media.example/storage/images/gino-feruci-kebon-jati-bandung/thumb/QrkvXfwkgoTNGEWzzN1MRsv8tLDxF4.jpeg\",        \"selectedID\": \"1287867\",        \"EstimationPrice\": 766512.33333333      },      {        \"name\": \"El Royale Hotel Bandung (Formerly Grand Royal Pang\",        \"address\": \"Jl. Merdeka No. 2  \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 783032.33333333,        \"nta\": \"743032.33333333\",        \"image\": \"hotel.travel-media.example/storage/images/el-royale-hotel-bandung-formerly-grand-royal-pang/thumb/u484Tf73m6Won0SJbspvB2Dz7bDIkj.jpeg\",        \"selectedID\": \"1287868\",        \"EstimationPrice\": 773032.33333333      },      {        \"name\": \"Sutan Raja Hotel and Convention Centre\",        \"address\": \"Jl. Raya Soreang No. 10 Km. 17, Soreang  \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 804290.33333333,        \"nta\": \"764290.33333333\",        \"image\": \"hotel.travel-media.example/storage/images/sutan-raja-hotel-and-convention-centre/thumb/9oZY5W89fov9LpgEIRY52nBFt2y6Tu.jpeg\",        \"selectedID\": \"1287869\",        \"EstimationPrice\": 794290.33333333      },      {        \"name\": \"Grandia Hotel\",        \"address\": \"JL CIHAMPELAS NO.82 BANDUNG  \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 805712.33333333,        \"nta\": \"765712.33333333\",        \"image\": \"hotel.travel-media.example/storage/images/grandia-hotel/thumb/3SrvUfHskSWNGnh5qdC8TVsSGGWtvs.jpeg\",        \"selectedID\": \"1287870\",        \"EstimationPrice\": 795712.33333333      },      {        \"name\": \"Grand Pasundan Convention\",        \"address\": \"Jl. Peta No.147 -149 ( Lingkar selatan ) Lingkar Selatan \",        \"star\": \"4\",        \"kurs\": \"IDR\",        \"price\": 835544,        \"nta\": \"795544\",        \"image\": \"hotel.travel-media.example/storage/images/grand-pasundan-convention/thumb/N9izeVJ6HVEQD9TRL45gnpPwlJAMkm.jpeg\",        \"selectedID\": \"1287871\",        \"EstimationPrice\": 825544      }    ]  }}";

                var dummyResult = JsonConvert.DeserializeObject<HotelSearchModel>(dummyJSON);
                HotelResult = new ObservableCollection<HotelItem>(dummyResult.Details.Hotels);
                // Copies the sample cursor so the designer state looks like a loaded first page.
                NextCode = dummyResult.Details.Next;
                IsBusy = false;
            }
        }


        /// <summary>
        /// Replaced only while it is null; otherwise it is changed in place, so a bound list view
        /// receives each Add and Clear through the collection's change notifications.
        /// </summary>
        public ObservableCollection<HotelItem> HotelResult
        {
            get => _hotelResult;
            set => SetProperty(ref _hotelResult, value);
        }

        /// <summary>
        /// Paging cursor from the server. It changes only on a status-200 response with a non-empty
        /// Details.Next, so a response without one keeps the old cursor. It raises no change
        /// notification.
        /// </summary>
        public string NextCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Recomputed after each fetch from NextCode: true only when the cursor has at least two
        /// characters. "1287871" gives true, "0" gives false, and null gives false.
        /// </summary>
        public bool CanLoadMore { get => _canLoadMore; set => SetProperty(ref _canLoadMore, value); }

        /// <summary>
        /// Source for the newest request. It is replaced on every call, and comparing its Token
        /// with a call's captured token tells that call whether it is still the newest.
        /// </summary>
        public CancellationTokenSource _ct { get; private set; }
        /// <summary>
        /// Declared async void, so callers cannot await it. Results reach the view only through
        /// HotelResult, NextCode, Title and the flags, and every failure is handled inside as a
        /// dialog or silently.
        /// </summary>
        public async void LoadingHotel(string keyword = null, string next = null, string sort = null, string sortype = "ASC", bool needloadbloking = false)
        {
            // Cancelling the previous source makes its in-flight request, or the body it is still
            // reading, end in OperationCanceledException, which is caught below without a dialog,
            // so only the latest call's response is read into the list.
            if (_ct != null) _ct.Cancel();

            _ct = new CancellationTokenSource();
            var token = _ct.Token;

            // Scroll paging passes needloadbloking false, which turns IsBusy off; paging shows
            // progress through LoadmoreLoadingVisible instead.
            if (needloadbloking != IsBusy) IsBusy = needloadbloking;

            // The four per-call fields below are written onto the object returned from Clone, not
            // onto HotelQuery, which is also what the detail page receives.
            var query = FlightSearchPageViewModel.Clone<HotelSearchQuery>(HotelQuery);

            // Null arguments are written as well, so a call made without a keyword, cursor or sort
            // leaves those fields null on this request.
            query.Keyword = keyword;
            query.Next = next;
            query.SortBy = sort;
            query.Type = sortype;

            try
            {
                HttpResponseMessage httpResp = null;

                // With a stored cursor and no keyword, a sort goes to HotelSearchSort and anything
                // else to HotelSearchNext. Any non-empty keyword goes to HotelSearchKW, and
                // everything else goes to HotelSearch. For example, the first load has a null
                // NextCode and calls HotelSearch; if it returns next "1287871", the following
                // scroll calls HotelSearchNext with that cursor.
                if (!string.IsNullOrEmpty(NextCode) && string.IsNullOrEmpty(keyword))
                {
                    // Resets the title because an earlier keyword search may have changed it.
                    Title = "Hasil Pencarian";

                    if (sort != null)
                    {
                        Console.WriteLine($"{NextCode} *** SEARCH SORT, " + JsonConvert.SerializeObject(query));
                        httpResp = await this._api.HotelSearchSort(query, Constants.Authorization, _ct.Token);
                    }
                    else
                    {
                        Console.WriteLine($"{NextCode} *** SEARCH next");
                        httpResp = await this._api.HotelSearchNext(query, Constants.Authorization, _ct.Token);
                    }
                }
                else if (!string.IsNullOrEmpty(keyword))
                {
                    Console.WriteLine($"{NextCode} *** SEARCH KW");
                    httpResp = await this._api.HotelSearchKW(query, Constants.Authorization, _ct.Token);
                    // Set only after the request returns without throwing, and it shows the
                    // HotelSearchKeyword property rather than the keyword argument.
                    Title = $"Hasil \"{HotelSearchKeyword}\"";
                }
                else
                {
                    // Reached on a fresh first load while NextCode is still empty. A sort
                    // requested before any cursor exists also lands here, with SortBy still set on
                    // the query.
                    httpResp = await this._api.HotelSearch(query, Constants.Authorization, _ct.Token);
                }

                // The body is read whatever the HTTP status; success is judged below from the
                // status code inside the JSON, not from httpResp.
                var httpRaw = await httpResp.Content.ReadAsStringAsync();
                // Checked after the body is read, so a response that completes after a newer call
                // started is dropped instead of being appended.
                token.ThrowIfCancellationRequested();

                Console.WriteLine("RESP RAW: " + httpRaw);

                // A body that is not valid JSON goes to the JsonReaderException handler. An empty
                // body deserializes to null, which the status check below treats as an error.
                var resp = JsonConvert.DeserializeObject<HotelSearchModel>(httpRaw);

                // Both indicators are cleared before the status check, so they are already off
                // when the error dialog appears.
                LoadmoreLoadingVisible = false;
                Console.WriteLine("RESP PLIST: " + JsonConvert.SerializeObject(resp));
                IsBusy = false;

                // A non-200 status in the body, or a body without one (an empty or foreign error
                // page), shows the first server message if any and returns before NextCode or the
                // list change.
                if (resp?.Status?.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", resp?.Status?.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }

                if (!string.IsNullOrEmpty(resp.Details.Next)) NextCode = resp.Details.Next;

                // New hotels are appended, so scroll pages accumulate. The sort and keyword paths
                // clear the list before calling, so their results start fresh.
                if (resp.Details.Hotels.Count > 0)
                {
                    if (HotelResult == null)
                    {
                        HotelResult = new ObservableCollection<HotelItem>(resp.Details.Hotels);
                    }
                    else
                    {
                        foreach (var p in resp.Details.Hotels)
                        {
                            HotelResult.Add(p);
                        }
                    }
                }

                // disable the scrolling if reach end of the list
                CanLoadMore = (!string.IsNullOrEmpty(NextCode)) && NextCode.Length > 1;
            }
            catch (ApiException ex)
            {
                Utils.Utils.SendErrReport(ex);
                Console.WriteLine("API ERROR: " + ex.Content);
                IsBusy = false;

                await _dialogService.DisplayAlertAsync("KESALAHAN", ex.Content ?? "", "OK");
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                // Reached when a newer call or leaving the page cancels this one, so no dialog is
                // shown; IsBusy is left to a newer call. A timeout is handled just below.
                if (_ct.Token == token) IsBusy = false;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                Utils.Utils.SendErrReport(ex);
                Console.WriteLine("HTTP ERROR: " + ex.Message);
                IsBusy = false;

                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + ex.Message, "OK");
            }
            catch (System.Net.WebException ex)
            {
                Utils.Utils.SendErrReport(ex);
                Console.WriteLine("HTTP ERROR: " + ex.Message);
                IsBusy = false;

                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + ex.Message, "OK");
            }
            catch(Newtonsoft.Json.JsonReaderException e)
            {
                IsBusy = false;

                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal menguraikan data dari server, "+ e.Message, "OK");
            }
            finally
            {
                // Unless a newer call took over, a failed or cancelled page hides its spinner and
                // leaves paging on for the next scroll.
                if (_ct.Token == token)
                {
                    LoadmoreLoadingVisible = false;
                    CanLoadMore = (!string.IsNullOrEmpty(NextCode)) && NextCode.Length > 1;
                }
            }

        }

        /// <summary>
        /// Created on first access and then reused, so the view always binds the same command
        /// instance.
        /// </summary>
        public DelegateCommand SortAction => _sortAction ?? (_sortAction = new DelegateCommand(OnSortActionExecuted));

        /// <summary>
        /// Offers six sort orders. Each maps to a server field and direction: positions 0–1 sort by
        /// hotelname, 2–3 by startprice and 4–5 by rating, with the even positions ASC and the odd
        /// ones DESC.
        /// </summary>
        async void OnSortActionExecuted()
        {
            string[] options = {
                "Nama A-Z",
                "Nama Z-A",
                "Harga Terendah",
                "Harga Tertinggi",
                "Rating Bawah",
                "Rating Atas",
            };

            // Checked before the sheet is shown, so no sheet appears during a blocking load.
            if (IsBusy) return;

            var ret = await _dialogService.DisplayActionSheetAsync("Urutkan", "Batal", null, options);

            // Turns the chosen title back into its position. The cancel button or a dismissal
            // returns text that is not in the array, giving -1, which matches no case, so nothing
            // happens.
            switch (Array.IndexOf(options, ret))
            {
                case 0:
                    // Cleared first because LoadingHotel appends. With a keyword set, the call
                    // goes to HotelSearchKW with SortBy on the query; otherwise, with a cursor
                    // present, it goes to HotelSearchSort.
                    HotelResult.Clear();
                    this.LoadingHotel(HotelSearchKeyword, NextCode, "hotelname", sortype: "ASC", needloadbloking: true);
                    break;
                case 1:
                    HotelResult.Clear();
                    this.LoadingHotel(HotelSearchKeyword, NextCode, "hotelname", sortype: "DESC", needloadbloking: true);
                    break;
                case 2:
                    HotelResult.Clear();
                    this.LoadingHotel(HotelSearchKeyword, NextCode, "startprice", sortype: "ASC", needloadbloking: true);
                    break;
                case 3:
                    HotelResult.Clear();
                    this.LoadingHotel(HotelSearchKeyword, NextCode, "startprice", sortype: "DESC", needloadbloking: true);
                    break;
                case 4:
                    HotelResult.Clear();
                    this.LoadingHotel(HotelSearchKeyword, NextCode, "rating", sortype: "ASC", needloadbloking: true);
                    break;
                case 5:
                    HotelResult.Clear();
                    this.LoadingHotel(HotelSearchKeyword, NextCode, "rating", sortype: "DESC", needloadbloking: true);
                    break;
            }
        }

        /// <summary>
        /// Blocking indicator for the page. OnSortActionExecuted and OnOnSearchSubmitedExecuted
        /// also use it as a guard against starting a second blocking load.
        /// </summary>
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }

        /// <summary>
        /// Bound to the search box and read by both the submit and the sort paths.
        /// </summary>
        public string HotelSearchKeyword { get => _hotelSearchKeyword; set => SetProperty(ref _hotelSearchKeyword, value); }
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        /// <summary>
        /// Footer spinner for scroll paging. Only OnHotelScrollingExecuted turns it on;
        /// LoadingHotel turns it off after a response or in its finally block.
        /// </summary>
        public bool LoadmoreLoadingVisible { get => _loadmoreVisible; set => SetProperty(ref _loadmoreVisible, value); }

        private DelegateCommand<HotelItem> _hotelSelected;

        public DelegateCommand<HotelItem> HotelSelected
            => _hotelSelected ?? (_hotelSelected = new DelegateCommand<HotelItem>(OnHotelSelectedExecuted));

        /// <summary>
        /// Passes the tapped hotel and the stored HotelQuery under the detail page's own keys.
        /// </summary>
        private async void OnHotelSelectedExecuted(HotelItem hotel)
        {
            NavigationParameters navParams = new NavigationParameters();
            navParams.Add(HotelDetailPageViewModel.HOTEL_KEY, hotel);
            navParams.Add(HotelDetailPageViewModel.HOTEL_QUERY, HotelQuery);

            await _navigationService.NavigateAsync("HotelDetailPage", navParams);
        }

        private DelegateCommand _onSearchSubmited;
        private DelegateCommand<HotelItem> _hotelScrolling;

        public DelegateCommand OnSearchSubmited => _onSearchSubmited ?? (_onSearchSubmited = new DelegateCommand(OnOnSearchSubmitedExecuted));
        /// <summary>
        /// Ignores keywords shorter than three characters and ignores taps while busy: "ab" is
        /// dropped and "abc" proceeds. The "searching" title stays until LoadingHotel replaces it
        /// after the response.
        /// </summary>
        void OnOnSearchSubmitedExecuted()
        {
            if (HotelSearchKeyword.Length < 3 || IsBusy) return;

            Title = $"Mencari \"{HotelSearchKeyword}\"";

            HotelResult.Clear();
            // Any non-empty keyword takes the HotelSearchKW route, so the cursor passed here does
            // not change which API call is made.
            LoadingHotel(HotelSearchKeyword, NextCode, needloadbloking: true);
        }

        /// <summary>
        /// Receives the item the view reports; only the last item in the list starts a new page.
        /// </summary>
        public DelegateCommand<HotelItem> HotelScrolling => _hotelScrolling ?? (_hotelScrolling = new DelegateCommand<HotelItem>(OnHotelScrollingExecuted));

        /// <summary>
        /// Key under which the navigating page passes the HotelSearchQuery that OnNavigatedTo
        /// reads.
        /// </summary>
        public static readonly string HOTEL_QUERY = "hotel.query";

        /// <summary>
        /// Set only in OnNavigatedTo; every request is built from it.
        /// </summary>
        public HotelSearchQuery HotelQuery { get; private set; }

        void OnHotelScrollingExecuted(HotelItem hotel)
        {
            // Loads only for the last item, while paging is enabled and more than one item is
            // shown. With 20 items, the item at index 19 gives 19 + 1 == 20 and loads. An item not
            // in the list has index -1, giving 0, which the Count > 1 test rules out.
            if (HotelResult.Count == HotelResult.IndexOf(hotel) + 1 && this.CanLoadMore && HotelResult.Count > 1)
            {
                // Turned off before the request so repeated appearing events for the same last
                // item don't start a second page; LoadingHotel turns it back on from NextCode,
                // whether the page loads or fails.
                CanLoadMore = false;
                LoadmoreLoadingVisible = true;

                // Passes no keyword, so with a stored cursor the call goes to HotelSearchNext.
                LoadingHotel(next: NextCode);
            }
        }


        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// When the parameters hold no query under HOTEL_QUERY, GetValue yields null here and the
        /// current list, cursor and query are kept.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var query = parameters.GetValue<HotelSearchQuery>(HOTEL_QUERY);

            if (query != null)
            {
                HotelQuery = query;
                // On a fresh instance NextCode is still null, so this first blocking load takes
                // the HotelSearch route.
                LoadingHotel(needloadbloking: true);
            }
        }
    }
}
