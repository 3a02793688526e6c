/*
 * Lets the user pick one shipping price. On arrival it asks GetCourier for the destination
 * subdistrict and weight passed by the checkout, flattens the answer's courier → service → price
 * nesting into one list of price rows, and a tap goes back with the picked row. The checkout reads
 * that row from its own OnNavigatedTo.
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
    /// The couriers' services to the subdistrict DESTINATION for WEIGHT grams, one row per price;
    /// the picked one goes back under COURIER_RETURN.
    /// </summary>
    public class CourierSelectorPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Key for the subdistrict id, read as a string.
        /// </summary>
        public static readonly string DESTINATION = "courier.destination";
        /// <summary>
        /// Key for the total weight, read as a double.
        /// </summary>
        public static readonly string WEIGHT = "courier.weight";
        /// <summary>
        /// Key under which the picked CourierCostCost travels back to the previous page.
        /// </summary>
        public static readonly string COURIER_RETURN = "courier.result";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public CourierSelectorPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public string Title => "Pilih Kurir";

        private ObservableCollection<CourierCostCost> _couriers;
        public ObservableCollection<CourierCostCost> Couriers
        {
            get => _couriers;
            set => SetProperty(ref _couriers, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private DelegateCommand<CourierCostCost> _onCourierSelected;
        public DelegateCommand<CourierCostCost> OnCourierSelected =>
            _onCourierSelected ?? (_onCourierSelected = new DelegateCommand<CourierCostCost>(OnCourierSelectedExecuted));

        async void OnCourierSelectedExecuted(CourierCostCost courier)
        {
            // GoBackAsync hands the parameters to the previous page's OnNavigatedTo, where the
            // checkout picks the courier up.
            await _navigationService.GoBackAsync(new NavigationParameters { { COURIER_RETURN, courier } });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Runs on every arrival, so the list is always fetched again for the destination and
        /// weight just passed.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            IsBusy = true;
            var res = await PPOBRequest.Send(_dialogService,
                () => _api.GetCourier(new { destination = parameters.GetValue<string>(DESTINATION), weight = parameters.GetValue<double>(WEIGHT) }, Constants.Authorization, CancellationToken.None),
                r => (r.Status.Code, r.Status.Message));
            IsBusy = false;
            // On failure Couriers keeps whatever was bound before.
            if (res == null)
                return;
            // Each price carries the names of its courier and service, which the JSON gives only
            // on the levels above it.
            Couriers = new ObservableCollection<CourierCostCost>(
                res.Details.SelectMany(courier => courier.Costs.SelectMany(service => service.Cost.Select(cost =>
                {
                    // The price objects are changed in place. One courier with service A (one
                    // price) and service B (two prices) yields three rows, each stamped with the
                    // courier's name and its own service.
                    cost.Name = courier.Name;
                    cost.ServiceName = service.Service;
                    return cost;
                }))));
        }
    }
}
