/*
 * Shows the result of a completed payment as a list of title and subtitle rows. OnNavigatedTo
 * takes the PPOBTransactionModel passed under TRANS_DETAIL and keeps its Details in TransDetail.
 * It then flattens DetailTransaction into DetailList: the object is serialized to JSON and read
 * back as a string dictionary, so each JSON field becomes one row. Field names become titles by
 * replacing underscores with spaces and title-casing in the current culture, so "customer_name"
 * becomes "Customer Name". In the designer the same path runs on a sample response.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.PPOB
{
    public class PPOBTransDetailViewModel: BindableBase, INavigatedAware
    {

        /// <summary>
        /// Key under which the inquiry popup passes the payment response.
        /// </summary>
        public static readonly string TRANS_DETAIL = "trans.detail";

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;

        private PPDetails _transDetail;
        /// <summary>
        /// Starts empty; this class only appends rows to it.
        /// </summary>
        private ObservableCollection<TitleSubtitleItem> _detailList = new ObservableCollection<TitleSubtitleItem>();

        public PPOBTransDetailViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            if (DesignMode.IsDesignModeEnabled)
            {
                var resp =
                    JsonConvert.DeserializeObject<PPOBTransactionModel>(
                                                                        "{  \"status\": {    \"code\": 200,    \"confirm\": \"success\",    \"message\": [      \"Berhasil payment Voucher PLN 20.000 - 34\"    ]  },  \"details\": {    \"transaction\": {      \"number\": \"32115074109\",      \"pr\": 0,      \"paxpaid\": 21600,      \"markup\": 0,      \"status\": \"SUCCESS\",      \"device\": \"android\",      \"updated_at\": \"2018-09-17 10:45:10\",      \"created_at\": \"2018-09-17 10:45:01\",      \"id\": 34,      \"nta\": 20700,      \"nra\": \"900\",      \"product_name\": \"Voucher PLN 20.000\",      \"commission\": {        \"nra\": 1400,        \"pusat\": 550,        \"nrc\": 150,        \"fsb\": 700,        \"member\": 700,        \"upline\": 0,        \"share\": 0      },      \"sip_service\": {        \"id\": 33,        \"name\": \"Voucher PLN 20.000\",        \"code\": \"PLA20\"      }    },    \"detail_transaction\": {      \"customer_name\": \"BUDI SANTOSO\",      \"kwh\": \"32.30\",      \"golongan_daya\": \"R1/900\",      \"nominal\": 20000,      \"rp_token\": \"19531.00\",      \"admin\": 1600,      \"ppn\": \"0.00\",      \"ppj\": \"469.00\",      \"materai\": \"0.00\",      \"token\": \"4492-5948-6857-8625-5580\",      \"reff\": \"0BNS254A9CDBF441484167AA6AC9F584\",      \"ppob_transaction_id\": 34,      \"updated_at\": \"2018-09-17 10:45:10\",      \"created_at\": \"2018-09-17 10:45:10\",      \"id\": 7    }  }}");
                TransDetail = resp.Details;
                // The JSON round trip yields field names as keys in serialization order, and
                // numeric values come back in string form.
                foreach (var field in JsonConvert
                    .DeserializeObject<Dictionary<string, string>>(
                                                                   JsonConvert.SerializeObject(resp.Details.DetailTransaction)))
                    DetailList.Add(new TitleSubtitleItem()
                    {
                        Title = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(field.Key.Replace("_", " ")),
                        Subtitle = field.Value
                    });
            }
        }

        public ObservableCollection<TitleSubtitleItem> DetailList
        {
            get => _detailList;
            set => SetProperty(ref _detailList, value);
        }

        public PPDetails TransDetail
        {
            get => _transDetail;
            set => SetProperty(ref _transDetail, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // GetValue gives null when the key is missing, and then nothing changes.
            var response = parameters.GetValue<PPOBTransactionModel>(TRANS_DETAIL);

            if (response != null)
            {
                TransDetail = response.Details;
                // With no detail object, TransDetail is still set but no rows are added.
                if(TransDetail.DetailTransaction == null)return;
                foreach (var field in JsonConvert
                                .DeserializeObject<Dictionary<string, string>>(
                                                                               JsonConvert.SerializeObject(TransDetail.DetailTransaction)))
                {
                    DetailList.Add(new TitleSubtitleItem()
                    {
                        Title = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(field.Key.Replace("_", " ")),
                        Subtitle = field.Value
                    });
                }
            }
        }
    }
}
