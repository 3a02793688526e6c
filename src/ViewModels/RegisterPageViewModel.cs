/*
 * Backs a registration form whose bound properties hold the name, phone number, gender, e-mail and
 * detailed address. A location picked on LocationSelectorPage comes back through OnNavigatedTo.
 * LaunchRegister checks the fields in a fixed order and stops at the first failing rule with an
 * alert. After the user confirms, it hands off to daftarSekarang, which posts a RegInput through
 * the Refit IGrassAPI client. While the request runs, IsBusy is true and LocationColor is dimmed;
 * each handled outcome clears IsBusy and restores the colour before showing a dialog.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.APIModels;
using TorvoNex.Models.APIModels.Product;
using TorvoNex.Models.SPPD;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorvoNex.ViewModels
{
    public class RegisterPageViewModel : BindableBase , INavigatedAware
    {

        private DelegateCommand _launchRegister;
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _pageDialogService;
        /// <summary>
        /// Built once in the constructor against Constants.API_ENDPOINT and used by daftarSekarang.
        /// </summary>
        private readonly IGrassAPI _api;
        private DelegateCommand _locationselect;
        

        public RegisterPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            // Refit hands a failed connection or a timeout over unwrapped, as the catches of
            // daftarSekarang expect.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });
            
        }


        public DelegateCommand LocaationSelect=>
           _locationselect ?? (_locationselect = new DelegateCommand(OnLocaationSelectExecuted));

        /// <summary>
        /// Asks the selector to start at the province list. The chosen location comes back through
        /// OnNavigatedTo under LOCATION_RETURN.
        /// </summary>
        async void OnLocaationSelectExecuted()
        {
            var navParams = new NavigationParameters();
            navParams.Add(LocationSelectorPageViewModel.LOAD_PROVINCE, true);
            await _navigationService.NavigateAsync("LocationSelectorPage", navParams);
        }

        public DelegateCommand LaunchRegister =>
            _launchRegister ?? (_launchRegister = new DelegateCommand(LaunchRegisterCommand));


        async void LaunchRegisterCommand()
        {
            var regex = new Regex(@"^[\w\.\-+]+@[\w\-]+(\.[\w\-]+)*\.[a-zA-Z]{2,5}$");

            if (NamaLengkap ==null || NamaLengkap.Length < 3)
            {
                await _pageDialogService.DisplayAlertAsync("Info", "Nama minimal 3 karakter", "Close");
            }
            else if (NoHP == null || NoHP.Length < 10)
            {
                await _pageDialogService.DisplayAlertAsync("Info", "No HP minimal 10 karakter", "Close");
            }
            else if (JenKel < 0)
            {
                await _pageDialogService.DisplayAlertAsync("Info", "Pilih jenis kelamin", "Close");
            }
            else if (Email == null || regex.IsMatch(Email) == false)
            {
                await _pageDialogService.DisplayAlertAsync("Info", "Email salah", "Close");
            }
            else if (LocationSelect.Equals("Pilih Lokasi"))
            {
                await _pageDialogService.DisplayAlertAsync("Info", "Alamat belum dipilih", "Close");
            }
            else if (AlamatDetail == null || AlamatDetail.Length < 10)
            {
                await _pageDialogService.DisplayAlertAsync("Info", "Alamat minimal 10 karakter", "Close");
            }
            else if(await _pageDialogService.DisplayAlertAsync("Konfirmasi Registrasi", "Pastikan data yang Anda masukan sudah benar, data akan dikirim untuk proses registrasi. Lanjutkan?", "Ya", "Tidak"))
            {
                // daftarSekarang is async void, so this command finishes without waiting for the
                // request.
                daftarSekarang();
            }
        }


        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }


        CancellationTokenSource _ct;
        private async void daftarSekarang()
        {
            // Cancelling the previous source ends an earlier pending request with
            // TaskCanceledException, which is handled without a dialog; a timeout shows one.
            if (_ct != null) { _ct.Cancel(); }
            // The local ct keeps this call's own source. A later call may replace _ct before this
            // one fails, so the timeout check in the TaskCanceledException handler reads the
            // local.
            var ct = _ct = new CancellationTokenSource();

            IsBusy = true;
            // Dims the location field for as long as the request runs.
            LocationColor = Color.FromHex("#88ffffff");

            try
            {

                // JenKel 0 sends "L" and any other value sends "P"; negative values were already
                // rejected in LaunchRegister. LocationSelected supplies the province, city and
                // subdistrict ids.
                var parameters = new RegInput(NamaLengkap, JenKel == 0 ? "L" : "P", NoHP, Email, AlamatDetail, LocationSelected.Privince_Id , LocationSelected.City_Id , LocationSelected.Subdis_Id);
                System.Console.WriteLine("res data: " + JsonConvert.SerializeObject(parameters));

                // _ct.Token comes from the same source as ct, because nothing is awaited between
                // the two assignments.
                SPPDModel.DinasRequstModel response = await _api.RegisterFreeUser(parameters , _ct.Token);
                LocationColor = Color.FloralWhite;
                System.Console.WriteLine("REP RES: " + JsonConvert.SerializeObject(response));

                IsBusy = false;

                // The status code inside the response body decides the outcome. The dialog shows
                // the first message entry, or an empty text when that entry is null.
                if (response.Status.Code != 200)
                {
                    await _pageDialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                    return;
                } 
                else
                {
                    await _pageDialogService.DisplayAlertAsync("Registrasi", response.Status.Message[0] ?? "", "OK");
                    // Leaves the page only after a successful registration.
                    await _navigationService.GoBackAsync();
                }

            }

            catch (ApiException apiEx)
            {
                Utils.Utils.SendErrReport(apiEx);
                IsBusy = false;
                LocationColor = Color.FloralWhite;

                DependencyService.Get<IMessage>().Hide();

                System.Console.WriteLine("API ERROR: " + apiEx.Content);
                await _pageDialogService.DisplayAlertAsync("KESALAHAN", apiEx.Content ?? "", "OK");

            }
            catch (TaskCanceledException te)
            {
                IsBusy = false;
                LocationColor = Color.FloralWhite;
                DependencyService.Get<IMessage>().Hide();
                if (!ct.IsCancellationRequested)
                {
                    Utils.Utils.SendErrReport(te);
                    await _pageDialogService.DisplayAlertAsync("KESALAHAN", " " + te.Message, "OK");
                }
            }

            catch (HttpRequestException he)
            {
                Utils.Utils.SendErrReport(he);
                IsBusy = false;
                LocationColor = Color.FloralWhite;

                DependencyService.Get<IMessage>().Hide();

                System.Console.WriteLine("HTTP ERROR: " + he.Message);
                await _pageDialogService.DisplayAlertAsync("KESALAHAN", " " + he.Message, "OK");

            }

            catch (WebException we)
            {
                Utils.Utils.SendErrReport(we);
                IsBusy = false;
                LocationColor = Color.FloralWhite;
                DependencyService.Get<IMessage>().Hide();

                System.Console.WriteLine("HTTP ERROR: " + we.Message);
                await _pageDialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + we.Message, "OK");
            }

        }

        /// <summary>
        /// Returns true when MailAddress accepts the string. Any exception, whether from null or
        /// malformed input, gives false.
        /// </summary>
        private bool ValidasiEmail(string em)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(em);
                return true;
            } catch (Exception)
            {
                return false;
            }
        }


        private DelegateCommand _gotoLoginPage;

        /// <summary>
        /// go to Login page
        /// </summary>
        public DelegateCommand GoToLoginPage =>
            _gotoLoginPage ?? (_gotoLoginPage = new DelegateCommand(OnGoToLoginPageExecuted));

        private async void OnGoToLoginPageExecuted()
        {
            await _navigationService.GoBackAsync();
        }




        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Stays null until a location is returned through OnNavigatedTo.
        /// </summary>
        public LocationObj LocationSelected { get; set; }
        /// <summary>
        /// Runs on arrival, including the return from the location selector. Parameters without a
        /// LocationObj leave the current choice unchanged.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            LocationObj locdata = parameters.GetValue<LocationObj>(LocationSelectorPageViewModel.LOCATION_RETURN);
            if (locdata != null)
            {
                LocationSelected = locdata;
                // Builds text such as "P,C, S" from province P, city C and subdistrict S. This
                // replaces the initial text that LaunchRegister tests for.
                LocationSelect = locdata.Province + "," + locdata.City + ", " + locdata.SubDistric;
                LocationColor = Color.FloralWhite;

                System.Console.WriteLine("lokasi: " + locdata.Province + "," + locdata.City + ", " + locdata.SubDistric);
            }

        }


        /// <summary>
        /// The initial text doubles as the "no location chosen" marker that LaunchRegister checks.
        /// </summary>
        private String _locationSelect = "Pilih Lokasi";
        public String LocationSelect
        {
            get { return _locationSelect; }
            set { SetProperty(ref _locationSelect, value); }
        }


        /// <summary>
        /// Semi-transparent white until a location is chosen; FloralWhite after one is chosen and
        /// after each request ends.
        /// </summary>
        private Color _locationColor = Color.FromHex("#88ffffff");
        public Color LocationColor
        {
            get { return _locationColor; }
            set { SetProperty(ref _locationColor, value); }
        }

        //namaLengkap
        private String _namaLengkap;
        public String NamaLengkap
        {
            get { return _namaLengkap; }
            set { SetProperty(ref _namaLengkap, value); }
        }


        private String _noHp;
        public String NoHP
        {
            get { return _noHp; }
            set { SetProperty(ref _noHp, value); }
        }


        /// <summary>
        /// -1 means no gender chosen. LaunchRegister rejects any negative value.
        /// </summary>
        private int _jenKel =-1;
        public int JenKel
        {
            get { return _jenKel; }
            set { SetProperty(ref _jenKel, value); }
        }

        private String _email;
        public String Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        private String _alamatDetail;
        public String AlamatDetail
        {
            get { return _alamatDetail; }
            set { SetProperty(ref _alamatDetail, value); }
        }


    }
}
