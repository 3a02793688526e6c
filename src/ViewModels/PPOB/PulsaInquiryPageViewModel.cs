/*
 * Drives the phone-credit purchase form. The constructor starts loading the operators, and
 * choosing an operator through SelectedOperator loads that operator's nominals and clears any
 * nominal chosen before. A nominal is picked with NominalSelected. BuyClicked then sends the
 * nominal id and the typed number as a PulsaInquiry and passes the reply's details to
 * PurcaseConfirmationPage. IsBusy is raised while each request runs.
 */
using System.Collections.Generic;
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
    /// Phone credit: the number, the operator, its nominals and BELI, which asks the price and opens
    /// PurcaseConfirmationPage.
    /// </summary>
    public class PulsaInquiryPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public PulsaInquiryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            // Fired without awaiting, so the constructor returns at once and Operators fills in
            // later through change notification.
            LoadOperators();
        }

        private string _inputNumber;
        public string InputNumber
        {
            get => _inputNumber;
            set => SetProperty(ref _inputNumber, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private List<Operator> _operators;
        public List<Operator> Operators
        {
            get => _operators;
            set => SetProperty(ref _operators, value);
        }

        private Operator _selectedOperator;
        public Operator SelectedOperator
        {
            get => _selectedOperator;
            set
            {
                // SetProperty returns true only for a new value, so picking the same operator
                // again, or clearing the choice to null, does not reload the nominals.
                if (SetProperty(ref _selectedOperator, value) && value != null)
                    LoadNominals(value);
            }
        }

        private List<Operator> _nominals;
        public List<Operator> Nominals
        {
            get => _nominals;
            set => SetProperty(ref _nominals, value);
        }

        private Operator _selectedNominal;
        public Operator SelectedNominal
        {
            get => _selectedNominal;
            set => SetProperty(ref _selectedNominal, value);
        }

        async void LoadOperators()
        {
            IsBusy = true;
            var resp = await PPOBRequest.Send(_dialogService, () => _api.GetPulsaOperator(Constants.Authorization, CancellationToken.None), r => (r.Status.Code, r.Status.Message));
            if (resp != null)
                Operators = resp.Details.Operators;
            IsBusy = false;
        }

        async void LoadNominals(Operator op)
        {
            IsBusy = true;
            // Cleared before the request so that a nominal from the previous operator cannot be
            // sent with the new one.
            SelectedNominal = null;
            var data = new Dictionary<string, string> { { "client_id", Constants.ClientId }, { "operator_id", op.Id + "" } };
            var resp = await PPOBRequest.Send(_dialogService, () => _api.GetPulsaNominal(data, Constants.Authorization, CancellationToken.None), r => (r.Status.Code, r.Status.Message));
            if (resp != null)
                Nominals = resp.Details.Nominal;
            IsBusy = false;
        }

        private DelegateCommand<Operator> _nominalSelected;
        public DelegateCommand<Operator> NominalSelected =>
            _nominalSelected ?? (_nominalSelected = new DelegateCommand<Operator>(n => SelectedNominal = n));

        private DelegateCommand _buyClicked;
        public DelegateCommand BuyClicked =>
            _buyClicked ?? (_buyClicked = new DelegateCommand(OnBuyClicked));

        async void OnBuyClicked()
        {
            IsBusy = true;
            // The nominal id is sent as a string, together with the number exactly as typed.
            var inquiry = new PulsaInquiry { NominalId = SelectedNominal?.Id + "", Number = InputNumber };
            var resp = await PPOBRequest.Send(_dialogService, () => _api.GetPulsaInquiry(inquiry, Constants.Authorization, CancellationToken.None), r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            // Only a successful inquiry moves on; the confirmation page reads resp.Details under
            // INQUIRY_DETAILS and makes the purchase from those values.
            if (resp != null)
                await _navigationService.NavigateAsync("PurcaseConfirmationPage", new NavigationParameters
                {
                    { PurcaseConfirmationPageViewModel.INQUIRY_DETAILS, resp.Details }
                });
        }
    }
}
