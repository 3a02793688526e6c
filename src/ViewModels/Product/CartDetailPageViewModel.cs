/*
 * Keeps the cart in step with the server. Each − or + sends a quantity delta of −1 or +1 through
 * ProductAddToCart, and on success the whole cart is fetched again instead of being patched
 * locally, so lines, piece count and total always come from the server's last answer. LoadCarts
 * runs on every arrival at the page. The loaded collection is the one CHECKOUT hands on. IsBusy
 * and LoadingTitle drive a shared busy overlay for both requests.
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
    /// The cart: its lines with − and + (one piece less or more on the server, then a reload), the
    /// number of pieces and the total price; CHECKOUT hands the lines to the checkout.
    /// </summary>
    public class CartDetailPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public CartDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        private ObservableCollection<ProductCart> _productCarts;
        public ObservableCollection<ProductCart> ProductCarts
        {
            get => _productCarts;
            set => SetProperty(ref _productCarts, value);
        }

        private long _totalBarang;
        public long TotalBarang
        {
            get => _totalBarang;
            set => SetProperty(ref _totalBarang, value);
        }

        private long _totalPrice;
        public long TotalPrice
        {
            get => _totalPrice;
            set => SetProperty(ref _totalPrice, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                SetProperty(ref _isBusy, value);
                // Views bind to the negation for enabling the − and + buttons, so it must be
                // raised whenever IsBusy changes.
                RaisePropertyChanged(nameof(IsCartNotBusy));
            }
        }

        public bool IsCartNotBusy => !IsBusy;

        private string _loadingTitle;
        public string LoadingTitle
        {
            get => _loadingTitle;
            set => SetProperty(ref _loadingTitle, value);
        }

        private DelegateCommand<ProductCart> _onCartIncrease;
        public DelegateCommand<ProductCart> OnCartIncrease =>
            _onCartIncrease ?? (_onCartIncrease = new DelegateCommand<ProductCart>(cart => ChangeQuantity(cart, 1)));

        private DelegateCommand<ProductCart> _onCartDecrease;
        public DelegateCommand<ProductCart> OnCartDecrease =>
            _onCartDecrease ?? (_onCartDecrease = new DelegateCommand<ProductCart>(cart => ChangeQuantity(cart, -1)));

        /// <summary>
        /// The quantity is a delta, not the new count: the command passes 1 or −1 and the server
        /// applies it to that product's line. A null result leaves the cart as shown; any other
        /// result reloads it.
        /// </summary>
        async void ChangeQuantity(ProductCart cart, int quantity)
        {
            LoadingTitle = "Memperbarui keranjang";
            IsBusy = true;
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.ProductAddToCart(new { client_id = Constants.ClientId, product_id = cart.ProductId, quantity }, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            // Cleared before the reload, which sets its own title and busy flag again.
            IsBusy = false;
            if (res != null)
                LoadCarts();
        }

        private DelegateCommand _gotoCheckout;
        public DelegateCommand GotoCheckout =>
            _gotoCheckout ?? (_gotoCheckout = new DelegateCommand(OnGotoCheckoutExecuted));

        async void OnGotoCheckoutExecuted()
        {
            // The collection instance is passed as loaded; the checkout sums the lines' TotalPrice
            // itself.
            await _navigationService.NavigateAsync("ProductCheckoutPage", new NavigationParameters
            {
                { ProductCheckoutPageViewModel.CART_ITEMS, ProductCarts }
            });
        }

        async void LoadCarts()
        {
            LoadingTitle = "Memuat keranjang";
            IsBusy = true;
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.GetProductCarts(Constants.ClientId, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            // On failure the previous lines and totals stay bound.
            if (res == null)
                return;
            // The JSON fills the quantity's field; assigning Quantity computes the line's TotalPrice.
            foreach (var cart in res.Details.Carts)
                cart.Quantity = cart.Quantity;
            ProductCarts = new ObservableCollection<ProductCart>(res.Details.Carts);
            // Pieces, not lines: lines with quantities 2 and 3 give TotalBarang 5.
            TotalBarang = ProductCarts.Sum(x => x.Quantity);
            // Sums the per-line totals computed in the loop above, e.g. 2 × 10000 plus 3 × 5000
            // gives 35000.
            TotalPrice = ProductCarts.Sum(x => x.TotalPrice);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Reloading on each arrival means a return from the checkout shows the server's
            // current cart.
            LoadCarts();
        }
    }
}
