/*
 * Shows one product order with its lines. On arrival it reads the order id, asks
 * GetProductReportDetail for it together with the client id, and binds the result. Both the cart
 * checkout and the order list open it.
 */
using System.Threading;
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
    /// One product order and its lines, loaded from the server by the id under ORDER_ID.
    /// </summary>
    public class ProductReportDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Key for the order id, read as a long.
        /// </summary>
        public static readonly string ORDER_ID = "product.order.id";

        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public ProductReportDetailPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        private OrderProductDetails _order;
        public OrderProductDetails Order
        {
            get => _order;
            set => SetProperty(ref _order, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without the key nothing is fetched, so a return from a later page keeps the order
            // shown.
            if (!parameters.ContainsKey(ORDER_ID))
                return;
            IsBusy = true;
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.GetProductReportDetail(new { client_id = Constants.ClientId, order_id = parameters.GetValue<long>(ORDER_ID) }, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            if (res != null)
                Order = res.Details;
        }
    }
}
