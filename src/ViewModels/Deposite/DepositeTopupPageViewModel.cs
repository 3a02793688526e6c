/*
 * Collects a top-up amount, a note and a destination bank account, then creates a deposit ticket
 * and opens its detail page. Half a second after construction the bank list is loaded once into
 * DaftarRekening, with a loading message shown through IMessage. NextCommand validates the amount
 * and the account and asks for confirmation. CreateTicket then sends the request and passes the
 * whole response to TopupDetailPage. GetListBanks and CreateTicket share the ct field, so starting
 * either cancels the other while it is pending.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Text.RegularExpressions;

using FFImageLoading.Forms;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models;
using TorvoNex.Models.APIModels.Deposite;
using TorvoNex.Services;
using TorvoNex.Services.API;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Deposite
{
    public class DepositeTopupPageViewModel : BindableBase
    {
        INavigationService _navigationService;
        IPageDialogService _dialogService;

        private readonly IGrassAPI _api;

        public DepositeTopupPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            this._navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            Title = "Topup Saldo";

            if (DesignMode.IsDesignModeEnabled)
            {
                var bank = JsonConvert.DeserializeObject<BankListModel>("{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Berhasil mendapatkan list bank.\"        ]    },    \"details\": {        \"banks\": [            {                \"id\": 1,                \"bank_name\": \"BCA\",                \"number\": \"6500-123-131\",                \"owner_name\": \"ANDI OR SARI\",                \"status\": 1            },            {                \"id\": 2,                \"bank_name\": \"BNI\",                \"number\": \"39-1010-2010\",                \"owner_name\": \"CONTOH SENTOSA MAKMUR\",                \"status\": 1            },            {                \"id\": 3,                \"bank_name\": \"MANDIRI\",                \"number\": \"165-0000-313-131\",                \"owner_name\": \"BAGUS PRATAMA\",                \"status\": 1            }        ]    }}");
                DaftarRekening = new System.Collections.ObjectModel.ObservableCollection<BankData>(bank.Details.Banks);
            }

            // Starting as empty strings rather than null lets the validation regex run, since
            // Regex.IsMatch throws on a null input.
            Catatan = "";
            Nominal = "";


            // Returning false makes this a one-shot timer, so the bank list is fetched once, 500
            // ms after construction.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                GetListBanks();

                return false;
            });
        }


        async void GetListBanks()
        {
            if (ct != null)
            {
                ct.Cancel();
            }

            ct = new CancellationTokenSource();
            // The loading message is hidden on both the success and the failure path before any
            // alert appears.
            DependencyService.Get<IMessage>().Show("Memuat daftar rekening...");

            try
            {
                var param = new { client_id = Constants.ClientId };
                var response = await _api.GetBankList(param, Constants.Authorization, ct.Token);
                DependencyService.Get<IMessage>().Hide();
                // On a non-200 status the first server message is shown and the current list is
                // kept.
                if (response.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal membuat topup, " + (response.Status.Message[0]), "OK");

                    return;
                }
                Console.WriteLine("REK LIST: " + JsonConvert.SerializeObject(response));
                DaftarRekening = new System.Collections.ObjectModel.ObservableCollection<BankData>(response.Details.Banks);
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                DependencyService.Get<IMessage>().Hide();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal membuat topup, " + e.Message, "OK");
            }

        }
        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private System.Collections.ObjectModel.ObservableCollection<BankData> _daftarRekening;
        public System.Collections.ObjectModel.ObservableCollection<BankData> DaftarRekening
        {
            get => _daftarRekening;
            set => SetProperty(ref _daftarRekening, value);
        }


        private string _catatan;
        public string Catatan
        {
            get => _catatan;
            set => SetProperty(ref _catatan, value);
        }


        private string _nominal;
        public string Nominal
        {
            get => _nominal;
            set => SetProperty(ref _nominal, value);
        }


        /// <summary>
        /// The account chosen by the user. NextCommand won't continue while it is null.
        /// </summary>
        private BankData _rek;
        public BankData SelectedRek
        {
            get => _rek;
            set => SetProperty(ref _rek, value);
        }




        private DelegateCommand _nextCommand;


        private CancellationTokenSource ct;

        public DelegateCommand NextCommand => _nextCommand ?? (_nextCommand = new DelegateCommand(OnNextCommandExecuted));

        private async void OnNextCommandExecuted()
        {
            // Only digit strings that fit an Int64 pass. Empty input, signs and separators such as
            // "100.000" are rejected here.
            if (!Regex.IsMatch(Nominal, @"^\d+$") || !long.TryParse(Nominal, out _))
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Nominal yang Anda masukan tidak valid", "Kembali");

                return;
            }

            // Amounts below 100000 are refused: "99999" stops here, while "100000" passes on.
            if (Nominal.Length<1 || ((Nominal.Length > 0) && (Convert.ToInt64(Nominal) < 100000)))
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Minimal Topup adalah Rp100.000", "Kembali");

                return;
            }


            if (SelectedRek == null)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Pilih Rekening Tujuan", "Kembali");

                return;
            }


            // Only an explicit "Ya" continues. CreateTicket is started without awaiting.
            var check = await _dialogService.DisplayAlertAsync("KONFIRMASI", "Lanjutkan topup saldo?", "Ya", "Tidak");

            if (check == true)
            {
                CreateTicket();
            }

        }

        async void CreateTicket()
        {
            if (ct != null)
            {
                ct.Cancel();
            }

            ct = new CancellationTokenSource();
            try
            {
                // Nominal has passed the digits-and-Int64 check, so Convert.ToInt64 receives a
                // valid number. The bank id is sent as a string.
                var param = new { client_id = Constants.ClientId, nominal = Convert.ToInt64(Nominal), bank_id = SelectedRek.Id + "", note = Catatan };
                var response = await _api.TopupDepositeRequest(param, Constants.Authorization, ct.Token);
                if (response.Status.Code != 200)
                {
                    // Shows the first server message, or an empty string when that message is
                    // null.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");

                    return;
                }
                
                // The whole response goes under TICKET_MODEL_ID, and the detail view model reads
                // it back as a TopupModel.
                NavigationParameters navParams = new NavigationParameters
                {
                    {TopupDetailPageViewModel.TICKET_MODEL_ID, response}
                };

                await _navigationService.NavigateAsync("TopupDetailPage", navParams);
            }
            catch (Exception ex)
            {
                Utils.Utils.SendErrReport(ex);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memproses topup, " + ex.Message, "OK");
            }
        }
    }
}
