/*
 * Lists the user's product orders. The list is fetched once, from the constructor, with the client
 * id. Selecting a row opens the order detail by its id, where the lines are loaded separately.
 */
using System.Collections.ObjectModel;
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
    /// The user's product orders as the server lists them; a row opens the order.
    /// </summary>
    public class ProductReportPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public ProductReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            // Runs only at construction; the page has no navigation hook, so new orders appear
            // only in a new instance.
            LoadReport();
        }

        private ObservableCollection<OrderDetail> _orderReport;
        public ObservableCollection<OrderDetail> OrderReport
        {
            get => _orderReport;
            set => SetProperty(ref _orderReport, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private DelegateCommand<OrderDetail> _reportSelected;
        public DelegateCommand<OrderDetail> ReportSelected =>
            _reportSelected ?? (_reportSelected = new DelegateCommand<OrderDetail>(OnReportSelectedExecuted));

        async void OnReportSelectedExecuted(OrderDetail order)
        {
            // Only the id is passed; the detail page loads the order itself.
            await _navigationService.NavigateAsync("ProductReportDetailPage", new NavigationParameters
            {
                { ProductReportDetailPageViewModel.ORDER_ID, order.Id }
            });
        }

        async void LoadReport()
        {
            IsBusy = true;
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.GetProductReport(new { client_id = Constants.ClientId }, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            // On failure OrderReport stays null or as before.
            if (res != null)
                OrderReport = new ObservableCollection<OrderDetail>(res.Details);
        }
    }
}
