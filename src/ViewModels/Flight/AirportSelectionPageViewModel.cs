/*
 * Loads the airport list for one field of the flight search form, filters it as the user types and
 * sends the chosen airport back. OnNavigatedTo reads the field label and the domestic flag, and
 * the flag picks one of two lists cached as static fields of FlightSearchPage. LoadAirportData
 * fills Airports from that cache, or from the API on a cache miss, and stores a clone of the reply
 * as the cache. OnSearchbarChangedExecuted narrows the cache into Airports, and
 * OnAirportSelectedExecuted leaves the page with the label and the airport. The label and the flag
 * must be set before the first load or filter, because both read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.Flight;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Views.Flight;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// View model for the airport list of the flight search form. It loads the domestic or the
    /// international airports, filters them as the user types and returns the chosen airport to
    /// the form, tagged with the field it was opened for.
    /// </summary>
    public class AirportSelectionPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Created only on a cache miss, so it stays null when the list comes from the cache.
        /// </summary>
        IGrassAPI _api;

        private List<Airport> _airports;
        private string _title;
        private bool _isBusy;
        private bool _isNotFound;
        private string _label;
        /// <summary>
        /// Stays false, which selects the international cache, until OnNavigatedTo sets it from the
        /// parameters.
        /// </summary>
        private bool IsDom;
        private DelegateCommand<object> _onSearchbarChanged;
        private DelegateCommand<Airport> _onAirportSelected;

        public AirportSelectionPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public List<Airport> Airports
        {
            get => _airports;
            set => SetProperty(ref _airports, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsNotFound
        {
            get => _isNotFound;
            set => SetProperty(ref _isNotFound, value);
        }

        /// <summary>
        /// The list loaded for this page's kind (domestic or international); each kind has its own
        /// cache on FlightSearchPage.
        /// </summary>
        private List<Airport> AirportsMaster
        {
            // The cache is static on FlightSearchPage, so it outlives this page and is shared by
            // every opening of the same kind.
            get => IsDom ? FlightSearchPage.AirportsMaster : FlightSearchPage.AirportsMasterIntl;
            set
            {
                if (IsDom) FlightSearchPage.AirportsMaster = value;
                else FlightSearchPage.AirportsMasterIntl = value;
            }
        }

        public DelegateCommand<object> OnSearchbarChanged =>
            _onSearchbarChanged ?? (_onSearchbarChanged = new DelegateCommand<object>(OnSearchbarChangedExecuted));

        void OnSearchbarChangedExecuted(object newText)
        {
            string keyword = newText as string;
            // Empty or null text shows the whole cache; while the cache is still null, Airports
            // becomes null and IsNotFound becomes false.
            if (!string.IsNullOrEmpty(keyword) && AirportsMaster != null)
            {
                // A case-insensitive substring match on name, code or city, e.g. "sub" matches an
                // airport whose code is "SUB".
                var datas = AirportsMaster.Where(x => x.Name.ToLower().Contains(keyword.ToLower())
                    || x.Code.ToLower().Contains(keyword.ToLower())
                    || x.City.ToLower().Contains(keyword.ToLower())).ToList();
                System.Console.WriteLine("SEARCHING: " + keyword + ",, " + JsonConvert.SerializeObject(datas));
                // Where builds a new list, so filtering never changes the cache.
                Airports = datas;
            }
            else 
            {
                // Unlike the load path, this shows the cache list itself rather than a clone.
                Airports = AirportsMaster;
            }
            // True only for a loaded list with no matches, not while Airports is null.
            IsNotFound = Airports != null && Airports.Count <= 0;
        }

        public DelegateCommand<Airport> OnAirportSelected =>
            _onAirportSelected ?? (_onAirportSelected = new DelegateCommand<Airport>(OnAirportSelectedExecuted));

        /// <summary>
        /// Returns the chosen airport with the field label it was opened for and leaves this page.
        /// </summary>
        async void OnAirportSelectedExecuted(Airport airport)
        {
            // A null selection does nothing and leaves the page open.
            if (airport == null) return;
            var parameters = new NavigationParameters();
            // The label tells the form which field (departure or destination) the airport belongs
            // to.
            parameters.Add(FlightSearchPageViewModel.AIRPORT_TYPE_LABEL, _label);
            parameters.Add(FlightSearchPageViewModel.AIRPORT_TYPE_DATA, airport);
            await _navigationService.GoBackAsync(parameters);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only the form's opening carries the label; coming back to this page loads nothing.
            if (!parameters.ContainsKey(FlightSearchPageViewModel.AIRPORT_TYPE_LABEL))
            {
                return;
            }
            _label = parameters.GetValue<string>(FlightSearchPageViewModel.AIRPORT_TYPE_LABEL);
            IsDom = parameters.GetValue<bool>(FlightSearchPageViewModel.AIRPORT_TYPE_DOMESTIC);
            // Any label other than FORM_PARAMETER_FIRST gets the destination title.
            Title = FlightSearchPageViewModel.FORM_PARAMETER_FIRST.Equals(_label) ? "Pilih Bandara Berangkat" : "Pilih Bandara Tujuan";
            LoadAirportData(IsDom);
        }

        private async void LoadAirportData(bool IsDomestic)
        {
            IsBusy = true;
            
            if (AirportsMaster != null)
            {
                // A clone, so the shown list and the cache are separate objects.
                Airports = FlightSearchPageViewModel.Clone<List<Airport>>(AirportsMaster);

                // The spinner stays on for one second and then turns off; returning false makes
                // the timer run once.
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    IsBusy = false;
                    return false;
                });

                return;
            }

            // Refit hands a failed connection or a timeout over unwrapped, as the catches below
            // expect.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT2, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (request, e, ct) => e });
            
            try
            {
                var aps = IsDomestic ? await _api.GetDomesticAirport() : await _api.GetIntlAirport();
                Airports = aps;

                // The cache is written only after a successful call, so a failed load tries the
                // API again on the next opening.
                AirportsMaster = FlightSearchPageViewModel.Clone<List<Airport>>(aps);
                IsBusy = false;
            }
            catch (ApiException ex)
            {
                // Busy is cleared before the alert is awaited, so the spinner stops while the
                // message is shown.
                IsBusy = false;
                Console.WriteLine("API ERROR: " + ex.Content);
                // A null error body shows an empty message.
                await _dialogService.DisplayAlertAsync("KESALAHAN", ex.Content == null ? "" : ex.Content, "OK");
            }
            catch (TaskCanceledException ex) 
            { 
                // No token is passed, so this is a timeout.
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat daftar bandara. " + ex.Message, "OK");
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                // Catches a connection failure that the factory above passes through unwrapped.
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + ex.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat daftar bandara. " + ex.Message, "OK");
            }
        }
    }
}
