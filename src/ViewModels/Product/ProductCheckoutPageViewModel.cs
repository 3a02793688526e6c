/*
 * Collects the order step by step. Each step leaves to a selector page and comes back through
 * OnNavigatedTo, which checks the cart, location and courier keys separately and keeps earlier
 * state when a key is absent. A new location clears the courier, because the courier list depends
 * on the destination. SubTotal adds the chosen fare to the cart total. ORDER SEKARANG sends the
 * buyer, address, subdistrict and fare id, shows the server's message and opens the new order.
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
    /// The checkout of the cart's lines (CART_ITEMS): the delivery location, then a courier for it,
    /// then the buyer; ORDER SEKARANG pays the order from the deposit and opens it.
    /// </summary>
    public class ProductCheckoutPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Key for the cart lines as an ObservableCollection&lt;ProductCart&gt;, read once on
        /// arrival from the cart page.
        /// </summary>
        public static readonly string CART_ITEMS = "checkout.cart.items";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public ProductCheckoutPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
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

        private long _totalPrice;
        public long TotalPrice
        {
            get => _totalPrice;
            set => SetProperty(ref _totalPrice, value);
        }

        private LocationObj _myLocation;
        public LocationObj MyLocation
        {
            get => _myLocation;
            set => SetProperty(ref _myLocation, value);
        }

        private bool _isLocationSet;
        public bool IsLocationSet
        {
            get => _isLocationSet;
            set => SetProperty(ref _isLocationSet, value);
        }

        private CourierCostCost _myCourier;
        public CourierCostCost MyCourier
        {
            get => _myCourier;
            set => SetProperty(ref _myCourier, value);
        }

        private bool _isCourierSet;
        public bool IsCourierSet
        {
            get => _isCourierSet;
            set => SetProperty(ref _isCourierSet, value);
        }

        private long _subTotal;
        public long SubTotal
        {
            get => _subTotal;
            set => SetProperty(ref _subTotal, value);
        }

        private string _detailAddr;
        public string DetailAddr
        {
            get => _detailAddr;
            set => SetProperty(ref _detailAddr, value);
        }

        private string _buyerName;
        public string BuyerName
        {
            get => _buyerName;
            set => SetProperty(ref _buyerName, value);
        }

        private string _buyerPhone;
        public string BuyerPhone
        {
            get => _buyerPhone;
            set => SetProperty(ref _buyerPhone, value);
        }

        private DelegateCommand _setMyLocation;
        public DelegateCommand SetMyLocation =>
            _setMyLocation ?? (_setMyLocation = new DelegateCommand(OnSetMyLocationExecuted));

        async void OnSetMyLocationExecuted()
        {
            // The chosen location comes back through OnNavigatedTo under LOCATION_RETURN.
            await _navigationService.NavigateAsync("LocationSelectorPage", new NavigationParameters
            {
                { LocationSelectorPageViewModel.LOAD_PROVINCE, true }
            });
        }

        private DelegateCommand _setMyCourier;
        public DelegateCommand SetMyCourier =>
            _setMyCourier ?? (_setMyCourier = new DelegateCommand(OnSetMyCourierExecuted));

        /// <summary>
        /// Needs a location first: the destination sent is MyLocation's subdistrict id.
        /// </summary>
        async void OnSetMyCourierExecuted()
        {
            // The chosen courier comes back through OnNavigatedTo under COURIER_RETURN.
            await _navigationService.NavigateAsync("CourierSelectorPage", new NavigationParameters
            {
                { CourierSelectorPageViewModel.DESTINATION, MyLocation.Subdis_Id },
                { CourierSelectorPageViewModel.WEIGHT, ProductCarts.Sum(x => x.ProductDetail.Weight * x.Quantity) }
            });
        }

        private DelegateCommand _orderNow;
        public DelegateCommand OrderNow =>
            _orderNow ?? (_orderNow = new DelegateCommand(OnOrderNowExecuted));

        /// <summary>
        /// The body carries no cart lines, only client_id with the buyer, address, subdistrict and
        /// the chosen price's FareCourierId, so a location and a courier must already be set.
        /// </summary>
        async void OnOrderNowExecuted()
        {
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.OrderProduct(new
                {
                    client_id = Constants.ClientId,
                    name = BuyerName,
                    phone = BuyerPhone,
                    address = DetailAddr,
                    subdistrict_id = MyLocation.Subdis_Id,
                    fare_courier_id = MyCourier.FareCourierId
                }, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            if (res == null)
                return;
            // Only the first message line is shown.
            await _dialogService.DisplayAlertAsync("Info", res.Status.Message[0] ?? "", "OK");
            // Opens the order just created, by the id from the reply.
            await _navigationService.NavigateAsync("ProductReportDetailPage", new NavigationParameters
            {
                { ProductReportDetailPageViewModel.ORDER_ID, res.Details.Id }
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Called both on the first arrival and on each return from a selector; only the key that
        /// is present is applied.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var carts = parameters.GetValue<ObservableCollection<ProductCart>>(CART_ITEMS);
            if (carts != null)
            {
                ProductCarts = carts;
                // Uses the line totals already computed when the cart page loaded them.
                TotalPrice = carts.Sum(x => x.TotalPrice);
            }

            var location = parameters.GetValue<LocationObj>(LocationSelectorPageViewModel.LOCATION_RETURN);
            if (location != null)
            {
                MyLocation = location;
                IsLocationSet = true;
                // The fare depends on the destination: a new location needs its courier chosen again.
                MyCourier = null;
                IsCourierSet = false;
            }

            var courier = parameters.GetValue<CourierCostCost>(CourierSelectorPageViewModel.COURIER_RETURN);
            if (courier != null)
            {
                MyCourier = courier;
                IsCourierSet = true;
                // The fare is added to the cart total, e.g. 150000 plus 18000 gives 168000.
                SubTotal = TotalPrice + courier.Value;
            }
        }
    }
}
