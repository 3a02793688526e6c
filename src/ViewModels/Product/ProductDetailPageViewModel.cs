/*
 * Shows one product of the shop. On arrival it reads the product id from the parameters, asks
 * GetProductDetail for it, and binds the result. The busy flag covers the request.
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
    /// One product of the shop, loaded from the server by the id under PRODUCT_ID.
    /// </summary>
    public class ProductDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Key for the product id, read as a long.
        /// </summary>
        public static readonly string PRODUCT_ID = "product.id";

        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public ProductDetailPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        private ProductDetails _product;
        public ProductDetails Product
        {
            get => _product;
            set => SetProperty(ref _product, value);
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
            // Returning to the page without the key keeps the product already shown instead of
            // reloading it.
            if (!parameters.ContainsKey(PRODUCT_ID))
                return;
            IsBusy = true;
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.GetProductDetail(new { product_id = parameters.GetValue<long>(PRODUCT_ID) }, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            // On failure Product stays as it was.
            if (res != null)
                Product = res.Details;
        }
    }
}
