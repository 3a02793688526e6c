/*
 * Walks the user through a three-level location choice (province, city, subdistrict) and returns
 * the finished LocationObj to the previous page. OnNavigatedTo picks the starting level and calls
 * LoadLocationData, which fetches that level, sorts it by name into ThisLocations and keeps a copy
 * in ThisLocationsClone. The search command filters only that copy, so typing never sends a
 * request. Selecting an item records its name and id in MyLocation, then either loads the next
 * level or, for a subdistrict, navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Product;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using TorvoNex.ViewModels.Flight;
using Xamarin.Forms;

namespace TorvoNex.ViewModels
{
    public class LocationSelectorPageViewModel : BindableBase, INavigatedAware
    {
        public static readonly string PROV_ID = "location.province.id";
        public static readonly string CITY_ID = "location.city.id";
        public static readonly string SUBDISTRIC_ID = "location.subdistric.id";
        public static readonly string LOAD_PROVINCE = "location.prov.startload";
        public static readonly string LOCATION_RETURN = "location.result";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        public LocationObj MyLocation { get; set; } = new LocationObj();

        private string _title = "...";

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _searchKw = "";

        public string SearchKW
        {
            get => _searchKw;
            set => SetProperty(ref _searchKw, value);
        }

        private bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private CancellationTokenSource _ct;

        private ObservableCollection<LocationSelectorModel> _thisLocations;
        private List<LocationSelectorModel> _thisLocationsClone;

        public ObservableCollection<LocationSelectorModel> ThisLocations
        {
            get => _thisLocations;
            set => SetProperty(ref _thisLocations, value);
        }

        public List<LocationSelectorModel> ThisLocationsClone
        {
            get => _thisLocationsClone;
            set => SetProperty(ref _thisLocationsClone, value);
        }

        private DelegateCommand<object> _onSearchbarChanged;
        private DelegateCommand<LocationSelectorModel> _onLocationSelected;

        public LocationSelectorPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            // The Refit client is built once per view model from the shared endpoint, with the
            // Newtonsoft serializer, so response bodies map onto the models using Json.NET rules.
            _api = RestService.For<IGrassAPI>(Services.Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));


            if (DesignMode.IsDesignModeEnabled)
            {
                // Only in the XAML previewer, a fixed sample list is shown so the layout has data;
                // at run time ThisLocations stays null until the first load finishes.
                var provinces = JsonConvert.DeserializeObject<List<LocationSelectorModel>>(
                    "[    {        \"id\": 1,        \"name\": \"Bali\"    },    {        \"id\": 10,        \"name\": \"Jawa Tengah\"    },    {        \"id\": 11,        \"name\": \"Jawa Timur\"    },    {        \"id\": 12,        \"name\": \"Kalimantan Barat\"    },    {        \"id\": 13,        \"name\": \"Kalimantan Selatan\"    },    {        \"id\": 14,        \"name\": \"Kalimantan Tengah\"    },    {        \"id\": 15,        \"name\": \"Kalimantan Timur\"    },    {        \"id\": 16,        \"name\": \"Kalimantan Utara\"    },    {        \"id\": 17,        \"name\": \"Kepulauan Riau\"    },    {        \"id\": 18,        \"name\": \"Lampung\"    },    {        \"id\": 19,        \"name\": \"Maluku\"    },    {        \"id\": 2,        \"name\": \"Bangka Belitung\"    },    {        \"id\": 20,        \"name\": \"Maluku Utara\"    },    {        \"id\": 21,        \"name\": \"Nanggroe Aceh Darussalam (NAD)\"    },    {        \"id\": 22,        \"name\": \"Nusa Tenggara Barat (NTB)\"    },    {        \"id\": 23,        \"name\": \"Nusa Tenggara Timur (NTT)\"    },    {        \"id\": 24,        \"name\": \"Papua\"    },    {        \"id\": 25,        \"name\": \"Papua Barat\"    },    {        \"id\": 26,        \"name\": \"Riau\"    },    {        \"id\": 27,        \"name\": \"Sulawesi Barat\"    },    {        \"id\": 28,        \"name\": \"Sulawesi Selatan\"    },    {        \"id\": 29,        \"name\": \"Sulawesi Tengah\"    },    {        \"id\": 3,        \"name\": \"Banten\"    },    {        \"id\": 30,        \"name\": \"Sulawesi Tenggara\"    },    {        \"id\": 31,        \"name\": \"Sulawesi Utara\"    },    {        \"id\": 32,        \"name\": \"Sumatera Barat\"    },    {        \"id\": 33,        \"name\": \"Sumatera Selatan\"    },    {        \"id\": 34,        \"name\": \"Sumatera Utara\"    },    {        \"id\": 4,        \"name\": \"Bengkulu\"    },    {        \"id\": 5,        \"name\": \"DI Yogyakarta\"    },    {        \"id\": 6,        \"name\": \"DKI Jakarta\"    },    {        \"id\": 7,        \"name\": \"Gorontalo\"    },    {        \"id\": 8,        \"name\": \"Jambi\"    },    {        \"id\": 9,        \"name\": \"Jawa Barat\"    },    {        \"id\": 99,        \"name\": \"Silahkan Pilih Provinsi\"    }]");
                ThisLocations = new ObservableCollection<LocationSelectorModel>(
                    provinces.OrderBy(x => x.Name)); //Provinsi 
            }
        }

        /// <summary>
        /// Chooses the API call by which argument is set: neither loads provinces, prov loads that
        /// province's cities, and city loads that city's subdistricts. Every caller in this class
        /// passes at most one of the two. Being async void, it cannot be awaited; callers see
        /// completion only through IsBusy and the change notifications on ThisLocations.
        /// </summary>
        public async void LoadLocationData(string prov = null, string city = null)
        {
            // Cancelling the previous source makes a request still in flight end in
            // TaskCanceledException, so its result is dropped instead of replacing the list of the
            // newer level.
            if (_ct != null) _ct.Cancel();


            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {

                List<LocationSelectorModel> locations = null;
                if (city == null && prov == null)
                {
                    locations = await _api.GetProvince(_ct.Token);
                }
                else if (prov != null && city == null)
                {
                    locations = await _api.GetCities(prov, _ct.Token);
                }
                else if (prov == null && city != null)
                {
                    locations = await _api.GetSubdistrict(city, _ct.Token);
                }

                Console.WriteLine("ress: " + JsonConvert.SerializeObject(locations));
                IsBusy = false;
                // The clone is taken from the already sorted list, so filtered search results keep
                // alphabetical order. SearchKW is reset so the search bar does not keep a term
                // from the previous level.
                ThisLocations = new ObservableCollection<LocationSelectorModel>(
                    locations.OrderBy(x => x.Name));
                ThisLocationsClone = FlightSearchPageViewModel.Clone(ThisLocations.ToList());
                SearchKW = "";

            }
            catch (ApiException apiEx)
            {
                // With a body, the error is read as ProductCartModel and its first status message
                // is shown. Without one, the exception is reported and its raw Content shown, as
                // an empty string if there is none.
                if (apiEx.HasContent)
                {
                    var apiErr = apiEx.GetContentAs<ProductCartModel>();
                    await _dialogService.DisplayAlertAsync("KESALAHAN", apiErr.Status.Message[0] ?? "", "OK");
                    IsBusy = false;

                }
                else
                {

                    Utils.Utils.SendErrReport(apiEx);
                    IsBusy = false;
                    Console.WriteLine("API ERROR: " + apiEx.Content);
                    await _dialogService.DisplayAlertAsync("KESALAHAN", apiEx.Content ?? "", "OK");
                }
            }
            catch (TaskCanceledException)
            {
                // A cancelled load means a newer load replaced it, so it gets no alert and no
                // error report.
                IsBusy = false;
            }

            catch (HttpRequestException httpEx)
            {
                // Transport failures are reported and shown in an alert. The WebException message
                // is prefixed with a no-internet notice.
                Utils.Utils.SendErrReport(httpEx);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + httpEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + httpEx.Message, "OK");
            }
            catch (WebException webEx)
            {
                Utils.Utils.SendErrReport(webEx);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + webEx.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + webEx.Message,
                    "OK");
            }
        }

        public DelegateCommand<object> OnSearchbarChanged =>
            _onSearchbarChanged ?? (_onSearchbarChanged = new DelegateCommand<object>(OnOnSearchbarChangedExecuted));

        /// <summary>
        /// Filters ThisLocationsClone by case-insensitive substring match on Name, for example
        /// "jawa" matches "Jawa Barat". A null or empty entry restores the full list for the
        /// current level. The command parameter is cast straight to string, so the view must bind
        /// the search text itself.
        /// </summary>
        private void OnOnSearchbarChangedExecuted(object text)
        {
            string entry = (string) text;
            if (String.IsNullOrEmpty(entry))
            {
                ThisLocations = new ObservableCollection<LocationSelectorModel>(ThisLocationsClone);
                return;
            }

            ThisLocations = new ObservableCollection<LocationSelectorModel>(
                ThisLocationsClone.Where(x => x.Name.ToLower().Contains(entry.ToLower())));

            
        }

        public DelegateCommand<LocationSelectorModel> OnLocationSelected =>
            _onLocationSelected ?? (_onLocationSelected = new DelegateCommand<LocationSelectorModel>(OnOnLocationSelectedExecuted));

        /// <summary>
        /// The item's level is inferred from its parent ids. No ProvinceId and no CityId means a
        /// province, a CityId means a subdistrict, and a ProvinceId alone means a city. The CityId
        /// test runs before the ProvinceId test, so an item carrying both is treated as a
        /// subdistrict.
        /// </summary>
        private void OnOnLocationSelectedExecuted(LocationSelectorModel location)
        {
            if (location.ProvinceId == null && location.CityId == null)
            {

                //pro
                Title = "Pilih Kota/Kabupaten";
                // Clearing first leaves an empty list while the next level loads; a new collection
                // replaces it when the request succeeds.
                ThisLocations.Clear();
                MyLocation.Province = location.Name;
                // location.Id + "" turns the id into the string form used by MyLocation and by the
                // API call.
                MyLocation.Privince_Id = location.Id + "";
                LoadLocationData(location.Id + "");
                return;
            }

            if (location.CityId != null)
            {
                //dis
                MyLocation.SubDistric = location.Name;
                MyLocation.Subdis_Id = location.Id + "";
                // The subdistrict id also becomes MyLocation.Id, the id of the whole selection.
                // Province and city fields are filled only if this page walked through those
                // levels.
                MyLocation.Id = location.Id + "";
                var parametersSuc = new NavigationParameters();
                parametersSuc.Add(LOCATION_RETURN, MyLocation);

                _navigationService.GoBackAsync(parametersSuc);
                return;
            }

            if (location.ProvinceId != null)
            {
                //cit
                Title = "Pilih Kecamatan";
                ThisLocations.Clear();
                MyLocation.City = location.Name;
                MyLocation.City_Id = location.Id + "";
                LoadLocationData(null, location.Id + "");
                return;
            }
        }


        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// The province list loads only when all three ids are absent and LOAD_PROVINCE is true; a
        /// missing LOAD_PROVINCE reads as false. Otherwise provId takes priority over cityId.
        /// SUBDISTRIC_ID only blocks the province load, so arriving with just that id loads nothing
        /// and keeps the current title and list.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var provId = parameters.GetValue<string>(PROV_ID);
            var cityId = parameters.GetValue<string>(CITY_ID);
            var subdistrId = parameters.GetValue<string>(SUBDISTRIC_ID);
            if (provId == null && cityId == null && subdistrId == null && parameters.GetValue<bool>(LOAD_PROVINCE))
            {
                LoadLocationData();
                Title = "Pilih Provinsi";
            }
            else if (provId != null)
            {
                Title = "Pilih Kota/Kabupaten";
                LoadLocationData(provId);
            }
            else if (cityId != null)
            {
                Title = "Pilih Kecamatan";
                LoadLocationData(null, cityId);
            }
        }
    }
}
