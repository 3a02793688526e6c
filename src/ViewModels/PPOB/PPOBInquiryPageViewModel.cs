/*
 * Runs the inquiry page for one PPOB service that the caller passes in. OnNavigatedTo stores that
 * service in _service, which every later request reads for its service id, and then starts
 * LoadProducts. Tapping a product marks it as selected; for a service whose code is "GAME", it
 * also fetches that game's nominals through the same GetProducts call, using the game's id.
 * BuyClicked sends the customer number with either the chosen nominal or the chosen product and
 * reads the raw reply as PPOBInquiryModel. On success it opens PPOBInquiryPop carrying the bill
 * details, the service, the product and the number.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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

namespace TorvoNex.ViewModels.PPOB
{
    /// <summary>
    /// Inquiry of one service: the customer number, the service's products (for a game service also
    /// the tapped game's nominals) and BELI, which asks the bill and opens PPOBInquiryPop.
    /// </summary>
    public class PPOBInquiryPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation key under which the caller passes the PProduct that describes the service.
        /// </summary>
        public static readonly string PPOB_SERVICE = "ppob.service";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private PProduct _service;
        private PProduct _selectedProduct;
        /// <summary>
        /// Starts as an empty list rather than null, so buying in a game service before any
        /// nominals arrive reaches ElementAtOrDefault on a list and gets a null product instead of
        /// an exception.
        /// </summary>
        private List<PProduct> _nominals = new List<PProduct>();

        public PPOBInquiryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string InputPlaceholder => "Nomor Pelanggan";

        public string ButtonLabel => "BELI";

        private string _selectedProductLabel;
        public string SelectedProductLabel
        {
            get => _selectedProductLabel;
            set => SetProperty(ref _selectedProductLabel, value);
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

        private ObservableCollection<PProduct> _productsList;
        public ObservableCollection<PProduct> ProductsList
        {
            get => _productsList;
            set => SetProperty(ref _productsList, value);
        }

        private bool _isGameService;
        public bool IsGameService
        {
            get => _isGameService;
            set => SetProperty(ref _isGameService, value);
        }

        private bool _nominalSelectorVisible;
        public bool NominalSelectorVisible
        {
            get => _nominalSelectorVisible;
            set => SetProperty(ref _nominalSelectorVisible, value);
        }

        private List<string> _nominalSelectorValue;
        public List<string> NominalSelectorValue
        {
            get => _nominalSelectorValue;
            set => SetProperty(ref _nominalSelectorValue, value);
        }

        /// <summary>
        /// Starts at -1, for which ElementAtOrDefault in OnBuyClicked returns null, as it does for
        /// any index past the end of _nominals.
        /// </summary>
        private int _currentNominalIndex = -1;
        public int CurrentNominalIndex
        {
            get => _currentNominalIndex;
            set => SetProperty(ref _currentNominalIndex, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Closing the payment popup comes back here without a service: the page keeps its own.
            var service = parameters.GetValue<PProduct>(PPOB_SERVICE);
            if (service == null) return;
            _service = service;
            Title = service.Name;
            // The comparison is exact and case-sensitive, so only a code of exactly "GAME" turns
            // on the nominal step.
            IsGameService = service.Code == "GAME";
            LoadProducts();
        }

        async void LoadProducts()
        {
            IsBusy = true;
            var products = await GetProducts(null);
            // When the request fails, the list already shown is kept.
            if (products != null)
                ProductsList = new ObservableCollection<PProduct>(products);
            IsBusy = false;
        }

        /// <summary>
        /// The service's products, or the nominals of the game with this id; null, after telling
        /// the user, when they could not be loaded.
        /// </summary>
        async Task<List<PProduct>> GetProducts(long? gameId)
        {
            // Ids are sent as strings: a service id of 7 goes out as "7", and when gameId is given
            // it is added as product_id, for example "12".
            var data = new Dictionary<string, string> { { "client_id", Constants.ClientId }, { "service_id", _service.Id + "" } };
            if (gameId != null)
                data.Add("product_id", gameId + "");
            var resp = await PPOBRequest.Send(_dialogService, () => _api.GetPPOBProducts(data, Constants.Authorization, CancellationToken.None), r => (r.Status.Code, r.Status.Message));
            return resp?.Details;
        }

        private DelegateCommand<PProduct> _productSelected;
        public DelegateCommand<PProduct> ProductSelected =>
            _productSelected ?? (_productSelected = new DelegateCommand<PProduct>(OnProductSelected));

        async void OnProductSelected(PProduct product)
        {
            // Thumb follows IsSelected without telling the binding, so the list is made anew.
            foreach (var p in ProductsList)
                p.IsSelected = p == product;
            ProductsList = new ObservableCollection<PProduct>(ProductsList);
            // The tapped product is stored before the nominal request, so the check after the
            // await can tell whether a later tap has replaced it.
            _selectedProduct = product;
            SelectedProductLabel = product.Name;
            if (!IsGameService) return;

            // The selector is hidden while the nominals load, so the previous game's list cannot
            // be picked in the meantime.
            NominalSelectorVisible = false;
            // A failed load becomes an empty list, so the selector reappears empty instead of
            // holding null.
            var nominals = await GetProducts(product.Id) ?? new List<PProduct>();
            // Only the nominals of the game tapped last are shown.
            if (product != _selectedProduct) return;
            // Reaching this line means no later tap happened. For example, tapping game A and then
            // game B before A's reply arrives makes A's reply stop at the check above, so only B's
            // nominals are stored.
            _nominals = nominals;
            NominalSelectorValue = nominals.Select(n => n.Name).ToList();
            NominalSelectorVisible = true;
        }

        private DelegateCommand _buyClicked;
        public DelegateCommand BuyClicked =>
            _buyClicked ?? (_buyClicked = new DelegateCommand(OnBuyClicked));

        async void OnBuyClicked()
        {
            // A game is bought by its chosen nominal.
            var product = IsGameService ? _nominals.ElementAtOrDefault(CurrentNominalIndex) : _selectedProduct;
            var query = new PPOBInquiryQuery
            {
                ClientId = Constants.ClientId,
                ServiceId = _service.Id + "",
                ProductId = product?.Id + "",
                Number = InputNumber
            };
            IsBusy = true;
            // The reply comes raw: it is read as PPOBInquiryModel.
            var inquiry = await PPOBRequest.Send(_dialogService, async () => JsonConvert.DeserializeObject<PPOBInquiryModel>(
                await (await _api.PPOBInquiry(query, Constants.Authorization, CancellationToken.None)).Content.ReadAsStringAsync()), r => (r.Status.Code, r.Status.Message));
            // IsBusy is cleared whether or not the inquiry succeeded; a null result leaves the
            // user on this page.
            IsBusy = false;
            // On success the popup receives the inquiry's Details, the service, the same product
            // whose id was sent (the nominal, for a game) and the typed number.
            if (inquiry != null)
                await _navigationService.NavigateAsync(nameof(Views.PPOB.PPOBInquiryPop), new NavigationParameters
                {
                    { PPOBInquiryPopViewModel.PAY_DETAIL, inquiry.Details },
                    { PPOBInquiryPopViewModel.PAY_SERVICE, _service },
                    { PPOBInquiryPopViewModel.PAY_PRODUCT, product },
                    { PPOBInquiryPopViewModel.PAY_NUMBER, InputNumber }
                });
        }

        private DelegateCommand _purcaseHistoryAction;
        public DelegateCommand PurcaseHistoryAction =>
            _purcaseHistoryAction ?? (_purcaseHistoryAction = new DelegateCommand(OnPurcaseHistoryAction));

        async void OnPurcaseHistoryAction()
        {
            await _navigationService.NavigateAsync("PurchaseHistoryPage");
        }
    }
}
