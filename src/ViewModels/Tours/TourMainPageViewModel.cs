/*
 * Loads the tour list from the server once, just after construction, and exposes it to the page
 * with busy and no-data flags. A bad status code, a Refit ApiException or an HttpRequestException
 * each clears the busy flag, recomputes the no-data flag against whatever list is already shown,
 * and displays an error alert. The two exception paths also send an error report first. Tapping a
 * tour opens TourDetailPage with that tour under TourDetailPageViewModel's key.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.Tours;
using TorvoNex.Services;
using TorvoNex.Services.API;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Tours
{
    /// <summary>
    /// The tours the server offers; a tap opens the tour's detail.
    /// </summary>
    public class TourMainPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private CancellationTokenSource _ct;

        public TourMainPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Each instance builds its own Refit client for the shared endpoint, with Newtonsoft
            // handling JSON.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            Title = "Paket Tour";
            // Posted so the first load starts after the constructor has returned.
            Device.BeginInvokeOnMainThread(() =>
            {
                LoadTours();
            });
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private ObservableCollection<TourDetail> _tours;
        public ObservableCollection<TourDetail> Tours
        {
            get => _tours;
            set => SetProperty(ref _tours, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private bool _isNoData;
        public bool IsNoData
        {
            get => _isNoData;
            set => SetProperty(ref _isNoData, value);
        }

        private DelegateCommand<TourDetail> _tourSelected;
        public DelegateCommand<TourDetail> TourSelected =>
            _tourSelected ?? (_tourSelected = new DelegateCommand<TourDetail>(OnTourSelectedExecuted));

        /// <summary>
        /// The tapped item itself is passed on, so the detail page works on the same object the
        /// list holds.
        /// </summary>
        async void OnTourSelectedExecuted(TourDetail tour)
        {
            var param = new NavigationParameters
            {
                { TourDetailPageViewModel.TOUR_KEY, tour }
            };
            await _navigationService.NavigateAsync("TourDetailPage", param);
        }

        async void LoadTours()
        {
            // A new token source is created for every load, and its token goes with the request.
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                var res = await _api.GetTours(Constants.Authorization, _ct.Token);
                // Busy is cleared as soon as the response arrives and before the status is
                // checked, so every path below leaves it false.
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    // On failure the previously loaded list, if any, stays visible. No-data is set
                    // only when nothing was loaded before.
                    IsNoData = Tours == null || Tours.Count < 1;
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // A new collection replaces Tours as a whole, so the binding sees a single
                // property change instead of one add per item.
                Tours = new ObservableCollection<TourDetail>(res.Details);
                IsNoData = Tours.Count < 1;
            }
            catch (ApiException ex)
            {
                Utils.Utils.SendErrReport(ex);
                IsBusy = false;
                // Handled like a bad status code, except that the error is also reported and the
                // alert shows the response content.
                IsNoData = Tours == null || Tours.Count < 1;
                await _dialogService.DisplayAlertAsync("KESALAHAN", ex.Content ?? "", "OK");
            }
            catch (HttpRequestException ex)
            {
                Utils.Utils.SendErrReport(ex);
                IsBusy = false;
                // Same handling for a network failure, with the exception message in the alert.
                IsNoData = Tours == null || Tours.Count < 1;
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + ex.Message, "OK");
            }
        }
    }
}
