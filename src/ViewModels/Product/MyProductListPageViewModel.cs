/*
 * Backs the shop page. Every arrival fetches the product list and then the cart, one after the
 * other, and applies each result independently, so one failure does not hide the other. Tapping a
 * tile opens the product's detail by id. BELI adds one piece through the same add-to-cart call the
 * cart page uses, and takes the new badge count from the server's reply. The cart button opens the
 * cart page, which loads its own data.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Product;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.ViewModels.PPOB;

namespace TorvoNex.ViewModels.Product
{
    /// <summary>
    /// The shop ("SAP Produk"): its products and the cart badge, both reloaded whenever the page
    /// shows. BELI puts one piece of the product in the cart; a tile opens the product's detail.
    /// </summary>
    public class MyProductListPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public MyProductListPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        private ObservableCollection<ProductItem> _productList;
        public ObservableCollection<ProductItem> ProductList
        {
            get => _productList;
            set => SetProperty(ref _productList, value);
        }

        private long _numCart;
        /// <summary>
        /// The number of pieces in the cart (the badge, hidden at 0).
        /// </summary>
        public long NumCart
        {
            get => _numCart;
            set => SetProperty(ref _numCart, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private string _loadingTitle;
        public string LoadingTitle
        {
            get => _loadingTitle;
            set => SetProperty(ref _loadingTitle, value);
        }

        private DelegateCommand<ProductItem> _productClicked;
        public DelegateCommand<ProductItem> ProductClicked =>
            _productClicked ?? (_productClicked = new DelegateCommand<ProductItem>(OnProductClickedExecuted));

        /// <summary>
        /// Only the product id is passed; the detail page loads the rest itself.
        /// </summary>
        async void OnProductClickedExecuted(ProductItem product)
        {
            await _navigationService.NavigateAsync("ProductDetailPage", new NavigationParameters
            {
                { ProductDetailPageViewModel.PRODUCT_ID, product.Id }
            });
        }

        private DelegateCommand<ProductItem> _onProductItemClicked;
        public DelegateCommand<ProductItem> OnProductItemClicked =>
            _onProductItemClicked ?? (_onProductItemClicked = new DelegateCommand<ProductItem>(OnProductItemClickedExecuted));

        /// <summary>
        /// The add-to-cart request sends a quantity of 1 as a delta, so repeated taps add one piece
        /// each time.
        /// </summary>
        async void OnProductItemClickedExecuted(ProductItem product)
        {
            LoadingTitle = "Menambahkan ke keranjang";
            IsBusy = true;
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.ProductAddToCart(new { client_id = Constants.ClientId, product_id = product.Id, quantity = 1 }, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            if (res != null)
                NumCart = res.Details.TotalProduct;
        }

        private DelegateCommand _showCartAction;
        public DelegateCommand ShowCartAction =>
            _showCartAction ?? (_showCartAction = new DelegateCommand(OnShowCartActionExecuted));

        async void OnShowCartActionExecuted()
        {
            // No parameters are needed; the cart page reloads on arrival.
            await _navigationService.NavigateAsync("CartDetailPage");
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Runs on every arrival, so coming back from the cart or detail pages refreshes both
        /// lists.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            LoadingTitle = "Memuat produk";
            IsBusy = true;
            var products = await PPOBRequest.Send(_dialogService,
                () => _api.GetProducts(Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            // Starts only after the product request has finished; both share the one busy overlay.
            var carts = await PPOBRequest.Send(_dialogService,
                () => _api.GetProductCarts(Constants.ClientId, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            if (products != null)
                ProductList = new ObservableCollection<ProductItem>(products.Details.Products);
            // Counts pieces, not lines: lines with quantities 2 and 1 show 3 on the badge.
            if (carts != null)
                NumCart = carts.Details.Carts.Sum(x => x.Quantity);
        }
    }
}
