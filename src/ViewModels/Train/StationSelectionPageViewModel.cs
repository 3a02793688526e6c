/*
 * Station picker for the train search form. The full station list is read once from an embedded
 * JSON resource into a static on TrainSearchPage. Each search rebuilds a grouped view over that
 * list: the three nearest stations when a user location is known, the popular stations in their
 * listed order, and all matches. The grouped result is also kept in a static on TrainSearchPage,
 * which every instance of this page shares. Choosing a station goes back with the station and with
 * the form-field label the page was opened with.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Models.Train;
using TorvoNex.Resources;
using TorvoNex.Services;
using TorvoNex.Views.Train;

namespace TorvoNex.ViewModels.Train
{
    /// <summary>
    /// The station picker: nearby stations (only when the phone's location is known), popular and
    /// all stations, filtered by the search bar. A tap goes back with the label it was opened with
    /// and the station.
    /// </summary>
    public class StationSelectionPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private string _title;
        private string _stationType;
        private DelegateCommand<string> _searchbarAction;
        private DelegateCommand<TrainStation> _onStationSelected;

        public StationSelectionPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // IGrassAPI lists no stations: they ship with the app and are read once.
            if (TrainSearchPage.StationsMaster == null)
            {
                // The resource name must match the embedded file's namespace path, or no stream is
                // returned and the reader cannot be built.
                using (var reader = new StreamReader(typeof(StationSelectionPageViewModel).Assembly.GetManifestResourceStream("TorvoNex.Resources.stations.json")))
                {
                    TrainSearchPage.StationsMaster = JsonConvert.DeserializeObject<List<TrainStation>>(reader.ReadToEnd());
                }
            }
            // An empty keyword matches every station, since every string contains the empty
            // string.
            StationData = BuildStationGrouped("");
        }

        /// <summary>
        /// The groups of the stations whose name, code or city contains the keyword (any case).
        /// </summary>
        ObservableCollection<StationGrouped> BuildStationGrouped(string keyword)
        {
            // Both sides are lowercased, so "ban" matches a station named "Bandung".
            keyword = keyword.ToLower();
            var stations = TrainSearchPage.StationsMaster.Where(x => x.StationName.ToLower().Contains(keyword)
                || x.StationCode.ToLower().Contains(keyword)
                || x.CityName.ToLower().Contains(keyword)).ToList();
            var groups = new ObservableCollection<StationGrouped>();
            var location = TrainSearchPage.UserLocation;
            if (location != null)
            {
                // Degrees to kilometres, near enough to order the stations by.
                foreach (var station in stations)
                {
                    // Distance is written onto the shared master objects. A station 0.1 degree off
                    // in both latitude and longitude gets sqrt(0.02) × 111, about 15.7 km.
                    station.Distance = Math.Sqrt(Math.Pow(station.BusinessLat - location.Latitude, 2) + Math.Pow(station.BusinessLong - location.Longitude, 2)) * 111;
                }
                // The nearest three are taken from the filtered stations, so a search narrows the
                // nearby group too.
                groups.Add(Group(AppResource.FlightNearby, stations.OrderBy(x => x.Distance).Take(3)));
            }
            // Follows the order of the popular codes. Codes that the search filtered out, or that
            // are missing from the master list, are dropped.
            groups.Add(Group(AppResource.LabelPopular, DummyData.PopularSatationList.Select(code => stations.FirstOrDefault(x => x.StationCode == code)).Where(x => x != null)));
            groups.Add(Group(AppResource.LabelAll, stations));
            return groups;
        }

        static StationGrouped Group(string name, IEnumerable<TrainStation> stations)
        {
            // ShortName is the first character of the group name.
            var group = new StationGrouped { LongName = name, ShortName = name.Substring(0, 1) };
            foreach (var station in stations)
            {
                group.Add(station);
            }
            return group;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ObservableCollection<StationGrouped> StationData
        {
            // Backed by the static on TrainSearchPage, so anything reading
            // TrainSearchPage.StationData sees the last built groups.
            get => TrainSearchPage.StationData;
            set
            {
                TrainSearchPage.StationData = value;
                // The static has no change notification of its own, so the event is raised here by
                // hand.
                RaisePropertyChanged();
            }
        }

        public DelegateCommand<string> SearchbarAction =>
            _searchbarAction ?? (_searchbarAction = new DelegateCommand<string>(keyword => StationData = BuildStationGrouped(keyword ?? "")));

        public DelegateCommand<TrainStation> OnStationSelected =>
            _onStationSelected ?? (_onStationSelected = new DelegateCommand<TrainStation>(OnStationSelectedExecuted));

        async void OnStationSelectedExecuted(TrainStation station)
        {
            var parameters = new NavigationParameters
            {
                { TrainSearchPageViewModel.STATION_TYPE_LABEL, _stationType },
                { TrainSearchPageViewModel.STATION_TYPE_DATA, station }
            };
            await _navigationService.GoBackAsync(parameters);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // "1" is the upper (origin) field, anything else the lower one.
            _stationType = parameters.GetValue<string>(TrainSearchPageViewModel.STATION_TYPE_LABEL);
            Title = TrainSearchPageViewModel.FORM_PARAMETER_FIRST.Equals(_stationType) ? AppResource.TrainStationSelectionOrigin : AppResource.TrainStationSelectionDestination;
        }
    }
}
