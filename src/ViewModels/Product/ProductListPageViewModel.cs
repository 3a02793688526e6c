/*
 * Loads the catalogue once, from the constructor, and binds it as Product models. The page has no
 * navigation hook, so the list is not refreshed on later visits to the same instance.
 */
using System.Collections.ObjectModel;
using System.Threading;
using Prism.Mvvm;
using Prism.Services;
using Refit;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.ViewModels.PPOB;

namespace TorvoNex.ViewModels.Product
{
    /// <summary>
    /// The CBO product catalogue ("Produk" on the home page).
    /// </summary>
    public class ProductListPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public ProductListPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            // Fire-and-forget: the constructor returns before the request ends, and IsBusy shows
            // the wait.
            LoadProducts();
        }

        public string Title => "Produk";

        // Models.Products.Product: inside this namespace a bare Product names the namespace itself.
        private ObservableCollection<Models.Products.Product> _products;
        public ObservableCollection<Models.Products.Product> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        async void LoadProducts()
        {
            IsBusy = true;
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.GetAllProducts(CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            if (res != null)
                Products = new ObservableCollection<Models.Products.Product>(res.Details);
        }
    }
}
