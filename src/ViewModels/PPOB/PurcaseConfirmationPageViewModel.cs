/*
 * Confirms a phone-credit purchase that was quoted on the previous page. OnNavigatedTo takes the
 * PulsaInquiryDetails passed under INQUIRY_DETAILS. BuyAction builds a PulsaBuy from those details
 * and the typed password; when the transaction call succeeds, it sets IsTransOK and clears
 * ShowPassInput.
 */
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Services;
using TorvoNex.Services.API;

namespace TorvoNex.ViewModels.PPOB
{
    /// <summary>
    /// Confirms a phone credit purchase with the user's password; once paid, the password area
    /// gives way to the success stamp.
    /// </summary>
    public class PurcaseConfirmationPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation key; PulsaInquiryPageViewModel sends the inquiry reply's details under it.
        /// </summary>
        public static readonly string INQUIRY_DETAILS = "inquiry.details";

        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public PurcaseConfirmationPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public string DialogDesc => "Mohon review pembelian berikut ini, masukan password dan klik BELI untuk melanjutkan";

        private PulsaInquiryDetails _inquiryDetails;
        public PulsaInquiryDetails InquiryDetails
        {
            get => _inquiryDetails;
            set => SetProperty(ref _inquiryDetails, value);
        }

        /// <summary>
        /// Starts true, so the password field is shown until a purchase succeeds.
        /// </summary>
        private bool _showPassInput = true;
        public bool ShowPassInput
        {
            get => _showPassInput;
            set => SetProperty(ref _showPassInput, value);
        }

        private string _inputPassword;
        public string InputPassword
        {
            get => _inputPassword;
            set => SetProperty(ref _inputPassword, value);
        }

        /// <summary>
        /// The app has no fingerprint service: the password is the only confirmation.
        /// </summary>
        public bool FingerprintAvailable => false;

        private bool _isTransOK;
        public bool IsTransOK
        {
            get => _isTransOK;
            set => SetProperty(ref _isTransOK, value);
        }

        private DelegateCommand _buyAction;
        public DelegateCommand BuyAction =>
            _buyAction ?? (_buyAction = new DelegateCommand(OnBuyAction));

        async void OnBuyAction()
        {
            // InquiryId, Number and NominalId all come from the inquiry reply rather than from the
            // previous form, so the purchase matches what the user is reviewing. InquiryDetails
            // must already have been set by OnNavigatedTo when this runs.
            var buy = new PulsaBuy
            {
                ClientId = Constants.ClientId,
                InquiryId = InquiryDetails.InquiryId,
                Password = InputPassword,
                Number = InquiryDetails.Number,
                NominalId = InquiryDetails.NominalId
            };
            var resp = await PPOBRequest.Send(_dialogService, () => _api.PulsaTransaction(buy, Constants.Authorization, CancellationToken.None), r => (r.Status.Code, r.Status.Message));
            // A failed call changes nothing, so the password field stays shown for another try.
            if (resp != null)
            {
                IsTransOK = true;
                ShowPassInput = false;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var details = parameters.GetValue<PulsaInquiryDetails>(INQUIRY_DETAILS);
            // A navigation back without details keeps the inquiry already shown.
            if (details != null)
                InquiryDetails = details;
        }
    }
}
