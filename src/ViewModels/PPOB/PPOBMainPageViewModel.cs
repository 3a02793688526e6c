/*
 * Loads the payment services for the PPOB main page and routes a tapped service to its inquiry
 * page. The constructor sets IsBusy, builds the API client and queues SendRequest on the main
 * thread. SendRequest replaces ServicesLists with the server's services plus a local top-up entry
 * at the front. On failure it reports the error, shows an alert and pops the current page.
 * ServiceSelected sends the top-up entry to its own page and passes any other service to
 * PPOBInquiryPage under PPOB_SERVICE.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using TorvoNex.Models.APIModels.PPOB;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Net.Http;
using System.Threading;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Services;
using TorvoNex.Services.API;

namespace TorvoNex.ViewModels.PPOB
{
    public class PPOBMainPageViewModel: BindableBase
    {
        private ObservableCollection<PProduct> _serviceList;
        private bool _isBusy;
        private CancellationTokenSource _ct;
        private IGrassAPI _api;
        private DelegateCommand<PProduct> _tapCommand;
        private IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;

        public PPOBMainPageViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            // IsBusy is true from construction until SendRequest finishes either way, so the
            // loading view with LoadingTitle shows at once.
            IsBusy = true;
            _ct = new CancellationTokenSource();

            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            // The designer-only sample list is built the same way as the server list, so previews
            // match the runtime layout.
            if (DesignMode.IsDesignModeEnabled)
            {
                PPOBModel sample =
                    JsonConvert.DeserializeObject<PPOBModel>(
                                                             "{  \"status\": {    \"code\": 200,    \"confirm\": \"success\",    \"message\": [      \"Berhasil mendapatkan service\"    ]  },  \"details\": [    {      \"id\": 2,      \"name\": \"PLN Prabayar\",      \"code\": \"PRA\",      \"status\": 1    },    {      \"id\": 3,      \"name\": \"PLN Pascabayar\",      \"code\": \"PAS\",      \"status\": 0    },    {      \"id\": 4,      \"name\": \"Telepon\",      \"code\": \"TLP\",      \"status\": 1    },    {      \"id\": 5,      \"name\": \"Internet\",      \"code\": \"NET\",      \"status\": 0    },    {      \"id\": 6,      \"name\": \"TV Berlangganan\",      \"code\": \"TVK\",      \"status\": 1    },    {      \"id\": 7,      \"name\": \"Multi Finance\",      \"code\": \"MFN\",      \"status\": 1    },    {      \"id\": 8,      \"name\": \"PDAM\",      \"code\": \"PAM\",      \"status\": 1    },    {      \"id\": 9,      \"name\": \"Asuransi\",      \"code\": \"INS\",      \"status\": 1    },    {      \"id\": 18,      \"name\": \"Voucher Games\",      \"code\": \"GAME\",      \"status\": 0    }  ]}");
                ServicesLists = new ObservableCollection<PProduct>(sample.Details);
                ServicesLists.Insert(0,new PProduct()
                {
                    Id = 1000,
                    Name = "Pulsa dan Paket Data",
                    Code = "PPDA",
                    Status = 1
                });
            }
            // The constructor cannot await, so it queues the request on the main thread and
            // returns before the services arrive.
            Device.BeginInvokeOnMainThread(() =>
            {
                SendRequest();
            });
        }



        /// <summary>
        /// Every exception is caught here because an async void method gives no task on which a
        /// caller could observe a failure.
        /// </summary>
        async void SendRequest()
        {
            try
            {
                var resp = await _api.GetPPOBServices(Constants.Authorization, _ct.Token);
                // The server list replaces the collection wholesale, with the top-up entry inserted
                // at index 0 as in the designer.
                ServicesLists = new ObservableCollection<PProduct>(resp.Details);
                ServicesLists.Insert(0, new PProduct { Id = 1000, Name = "Pulsa dan Paket Data", Code = "PPDA", Status = 1 });
                Console.WriteLine("RESP: " + JsonConvert.SerializeObject(resp));
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                Utils.Utils.SendErrReport(e);
                // For API errors, the body is first read as a PPOBModel to show the server's own
                // message. If that parse or the message lookup throws, the inner catch shows the
                // HTTP status code instead. The page is popped after the alert in both cases.
                if (e is ApiException apiException)
                {
                    try
                    {
                        var err = apiException.GetContentAs<PPOBModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", err.Status.Message[0] ?? "", "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + apiException.StatusCode, "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
                else
                {
                    // Any other exception, such as a network failure, shows its message and also
                    // leaves the page.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + e.Message, "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
        }

        public ObservableCollection<PProduct> ServicesLists
        {
            get => _serviceList;
            set
            {
                // Replacing the whole collection raises a change notification, so the bound list
                // rebinds to the new instance.
                SetProperty(ref _serviceList, value, nameof(ServicesLists));
            }
        }

        private string _loadingTitle = "Mengambil Layanan Yang Tersedia";

        public string LoadingTitle
        {
            get => _loadingTitle;
            set => SetProperty(ref _loadingTitle, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public DelegateCommand<PProduct> ServiceSelected =>
            _tapCommand ?? (_tapCommand = new DelegateCommand<PProduct>(OnTapCommandExecuted));

        async void OnTapCommandExecuted(PProduct ppob)
        {
            // Id 1000 marks the locally inserted top-up entry, which has its own inquiry page and
            // needs no parameters.
            if (ppob.Id == 1000)
            {
                await _navigationService.NavigateAsync(nameof(Views.PPOB.PulsaInquiryPage));
            }
            else
            {
                // Every other service goes to the inquiry page under the key that
                // PPOBInquiryPageViewModel defines.
                var para = new NavigationParameters();
                para.Add(PPOBInquiryPageViewModel.PPOB_SERVICE, ppob);
                await _navigationService.NavigateAsync(nameof(Views.Flight.PPOBInquiryPage), para);
            }
        }
    }
}
