/*
 * Shows a confirmation popup for a bill-payment inquiry and submits the payment. OnNavigatedTo
 * fills the inquiry details, service, product and customer number from parameters passed under the
 * PAY_* keys. The view must hand over its password Entry through SetPassArea before the pay
 * command runs, because a too-short password shakes that Entry. OnOnPayClickedExecuted builds a
 * PPOBPaymentModel from the stored values and the typed password and sends it. A 200 status opens
 * PPOBTransDetail with the response under TRANS_DETAIL; any other status, API error or HTTP error
 * closes the popups and shows an alert.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Views.PPOB;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.PPOB
{
    public class PPOBInquiryPopViewModel: BindableBase, INavigatedAware
    {
        /// <summary>
        /// Keys a caller uses in NavigationParameters; OnNavigatedTo accepts the values only when
        /// the detail, service and product entries are all present.
        /// </summary>
        public static readonly string PAY_DETAIL = "pay.detail";
        public static readonly string PAY_SERVICE = "pay.service";
        public static readonly string PAY_PRODUCT = "pay.product";
        public static readonly string PAY_NUMBER = "pay.user.number";
        DelegateCommand _closeDialog;
        private readonly INavigationService _navigationService;
        IPageDialogService _dialogService;
        private  readonly IGrassAPI _api;
        /// <summary>
        /// One token source lives as long as the instance and is passed to the payment call; a
        /// cancellation surfaces as TaskCanceledException in the pay handler.
        /// </summary>
        private readonly CancellationTokenSource _ct;
        private DelegateCommand _onPayClicked;
        private string _loadingTitle = "Memproses Transaksi";
        private bool _isBusy;
        private InquiryDetails _payDetail;
        private PProduct _thisService;
        private PProduct _thisProduct;
        private string _userPass = "";


        public PPOBInquiryPopViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
             // Refit client built for this view model against Constants.API_ENDPOINT, serializing
             // with Newtonsoft.Json.
             _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            _ct = new CancellationTokenSource();
            // Only in the designer, a fixed sample response fills PaymentDetail so the layout has
            // data to bind.
            if (DesignMode.IsDesignModeEnabled)
            {
                var resp =
                    JsonConvert.DeserializeObject<PPOBInquiryModel>(
                                                                    "{\r\n    \"status\": {\r\n        \"code\": 200,\r\n        \"confirm\": \"success\",\r\n        \"message\": [\r\n            \"Berhasil inquery\"\r\n        ]\r\n    },\r\n    \"details\": {\r\n        \"inquery\": {\r\n            \"error_code\": \"000\",\r\n            \"error_msg\": \"\",\r\n            \"noid\": \"01234567890\",\r\n            \"nama\": \"Budi Santoso\",\r\n            \"bill_qty\": \"2\",\r\n            \"periode\": \"NOV 2018, OKT 2018\",\r\n            \"nominal\": \"1285162\",\r\n            \"admin\": \"5000\",\r\n            \"nra\": \"1000\",\r\n            \"reff\": \"1178342547\",\r\n            \"price\": \"1290162\",\r\n            \"commission\": 850,\r\n            \"selectedID\": 155\r\n        }\r\n    }\r\n}");
                PaymentDetail = resp.Details;
            }
        }


        public DelegateCommand OnCloseDialog =>
            _closeDialog ?? (_closeDialog = new DelegateCommand(OnOnCloseDialogExecuted));

        async void OnOnCloseDialogExecuted()
        {
            // Clears every open popup and passes false as the animation flag.
            await _navigationService.ClearPopupStackAsync(null, false);
        }

        public DelegateCommand OnPayClicked =>
            _onPayClicked ?? (_onPayClicked = new DelegateCommand(OnOnPayClickedExecuted));

        async void OnOnPayClickedExecuted()
        {
            // Passwords shorter than 3 characters never reach the server, so a two-character entry
            // returns here after the shake. This line needs PasswdEntry, which only SetPassArea
            // sets.
            if (UserPassword.Length < 3)
            {
                Utils.Utils.Shake(PasswdEntry,10).Commit(PasswdEntry, "xxx",16,1000);
                return;
            }
            // Admin fee, commission, price and selected id come straight from the inquiry result
            // stored by OnNavigatedTo. The client id and the typed password are added to them.
            var pay = new PPOBPaymentModel(ThisService.Id,ThisProduct.Id,UserNumber,Constants.ClientId,PaymentDetail.Inquery.Admin,PaymentDetail.Inquery.Commission,PaymentDetail.Inquery.Price,PaymentDetail.Inquery.SelectedId,UserPassword);
            try
            {
                // Each exit path below clears IsBusy again, including the success branch and every
                // catch.
                IsBusy = true;
                Console.WriteLine("PPOB TRANS: " + ThisService.Id + "/" + ThisProduct.Id + "/" + UserNumber);
                var res = await _api.PPOBTrans(pay, Constants.Authorization, _ct.Token);
                IsBusy = false;
                // Only status code 200 counts as success. The detail page is pushed first, and the
                // popup stack is cleared only after that.
                if (res.Status.Code == 200)
                {
                    Console.WriteLine("TRANS OK: " + JsonConvert.SerializeObject(res));
                    Console.WriteLine("TRANS OK: " + res.Status.Message[0]);
                    var navParams = new NavigationParameters();
                    navParams.Add(PPOBTransDetailViewModel.TRANS_DETAIL,res);
                    await _navigationService.NavigateAsync(nameof(PPOBTransDetail), navParams);

                    await _navigationService.ClearPopupStackAsync(null, true);
                }
                else
                {
                    // On failure the popup closes first, and then the first server message is
                    // shown, or an empty string if that entry is null.
                    await _navigationService.ClearPopupStackAsync(null, true);
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                }
            }
            catch (ApiException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                Console.WriteLine("API ERROR: " + e.Content);
                await _navigationService.ClearPopupStackAsync(null, true);
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
            }
            catch (TaskCanceledException )
            {
                IsBusy = false;
            }
            catch (HttpRequestException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + e.Message);
                await _navigationService.ClearPopupStackAsync(null, true);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + e.Message, "OK");
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// No field is set unless all three objects are non-null. The number is copied as is and
        /// may be null.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {

            var details = parameters.GetValue<InquiryDetails>(PAY_DETAIL);
            var service = parameters.GetValue<PProduct>(PAY_SERVICE);
            var product = parameters.GetValue<PProduct>(PAY_PRODUCT);
            var number = parameters.GetValue<string>(PAY_NUMBER);
            if (details != null && service != null && product != null)
            {
                PaymentDetail = details;
                ThisProduct = product;
                ThisService = service;
                UserNumber = number;
            }
        }

        /// <summary>
        /// The view calls this to hand over its password Entry, which the pay handler shakes on
        /// short input.
        /// </summary>
        public void SetPassArea(Entry entrypass)
        {
            PasswdEntry = entrypass;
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

        public InquiryDetails PaymentDetail
        {
            get => _payDetail;
            set => SetProperty(ref _payDetail, value);
        }

        public PProduct ThisService
        {
            get => _thisService;
            set => SetProperty(ref _thisService, value);
        }

        /// <summary>
        /// Set only from navigation parameters and sent as the customer number in the payment.
        /// </summary>
        public string UserNumber { get; private set; }

        public PProduct ThisProduct
        {
            get => _thisProduct;
            set => SetProperty(ref _thisProduct, value);
        }

        public string UserPassword
        {
            get => _userPass;
            set => SetProperty(ref _userPass, value);
        }

        public Entry PasswdEntry { get; private set; }
    }
}
