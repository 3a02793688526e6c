using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.Models.Flight;
using TorvoNex.Resources;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Flight
{
    public class FlightSearchResultViewModel : BindableBase, IDestructible, INavigatedAware
    {

        /// <summary>
        /// Keys for reopening this same page ("FlightSearchResult") in return mode.
        /// OnFlightTicketSelectedCommand writes them and OnNavigatedTo reads them back.
        /// </summary>
        public readonly static string RETURN_FLIGHT_MODE = "return.flight";
        public readonly static string RETURN_FLIGHT_DATA = "return.data";

        public readonly static string SEARCH_FORM = "search.form";
        /// <summary>
        /// When this key is present, OnNavigatedTo runs the ticket-selected command on the given
        /// ticket and skips searching entirely.
        /// </summary>
        public readonly static string SEARCH_FLIGHT_SELECTED = "search.flight.selected";
        public PassengerForm FligthPassenger { get; set; }

        /// <summary>
        /// Set only in return mode, from the depart parameter. When it is non-null, the ticket
        /// picked on this page is the return leg and is sent on together with this departure
        /// ticket.
        /// </summary>
        public FlightTicket depart_selected_ticket { get; private set; }

        private IPageDialogService _dialogService;
        private INavigationService _navigationService;

        /// <summary>
        /// Both airline filter lists start with an "all" entry at index 0. MultiSelectCollection
        /// treats index 0 as that entry, and SetHeader subtracts it from the airline count. The
        /// sort and transit lists are built from DummyData through FlightSearchPageViewModel.Clone.
        /// </summary>
        public FlightSearchResultViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            AirlinesFilter.Insert(0, new AirlineFilter { Name = "Semua Maskapai", IsSelected = true });
            AirlinesFilterClone.Insert(0, new AirlineFilter { Name = "Semua Maskapai", IsSelected = true });
            TicketSortBy = new CustomObservableCollection<AirlineFilter>(FlightSearchPageViewModel.Clone(DummyData.TicketSortBy));
            TikcetResults = new ObservableCollection<FlightTicket>();
            TransitFilter = new CustomObservableCollection<AirlineFilter>(FlightSearchPageViewModel.Clone(DummyData.TransitFilters));
            TransitFilterClone = FlightSearchPageViewModel.Clone(DummyData.TransitFilters);
            // Refit client for IGrassAPI at Constants.API_ENDPOINT, using the Newtonsoft
            // serializer; every schedule and fare request goes through it.
            _api = Refit.RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new Refit.RefitSettings(new Refit.NewtonsoftJsonContentSerializer()));
        }

        void getSchedule()
        {

        }


        private long _numResults;
        private long _numAirlines;
        private string _sortByLabel;
        private string _headerlabel;
        /// <summary>
        /// Set by SetHeader after loading. OnDoSortByExecuted reads them again when it rebuilds
        /// HeaderLabel with a new sort name.
        /// </summary>
        public long NumResults { get { return _numResults; } set { SetProperty(ref _numResults, value); } }
        public long NumAirlines { get { return _numAirlines; } set { SetProperty(ref _numAirlines, value); } }
        public string SortByLabel { get { return _sortByLabel; } set { SetProperty(ref _sortByLabel, value); } }
        public string HeaderLabel { get { return _headerlabel; } set { SetProperty(ref _headerlabel, value); } }

        /// <summary>
        /// Lowest and highest ticket price of the loaded list. It stays null until a load finishes
        /// with at least one ticket, and until then the price slider command does nothing.
        /// </summary>
        public BudgetFilter Budget { get; set; }
        /// <summary>
        /// The list the page shows. During a domestic search, tickets are appended as each airline
        /// answers; after that, every load, sort and filter replaces it with a new collection.
        /// </summary>
        private ObservableCollection<FlightTicket> _tikcetResults;
        public ObservableCollection<FlightTicket> TikcetResults
        {
            get => _tikcetResults;
            set => SetProperty(ref _tikcetResults, value);
        }
        /// <summary>
        /// Full price-sorted result list taken when loading ends. Filtering always starts from it,
        /// so widening a filter brings back tickets that an earlier, narrower filter removed. It is
        /// null while loading and when nothing was found.
        /// </summary>
        private List<FlightTicket> _tikcetResultsClone;
        /// <summary>
        /// Return-leg tickets collected from the search responses. Once it is non-empty, picking a
        /// ticket opens the return search instead of moving on to booking.
        /// </summary>
        private List<FlightTicket> _tikcetReturn = new List<FlightTicket>();
        public List<FlightTicket> TikcetReturn
        {
            get => _tikcetReturn;
            set => SetProperty(ref _tikcetReturn, value);
        }
        public List<FlightTicket> TikcetResultsClone
        {
            get => _tikcetResultsClone;
            set => SetProperty(ref _tikcetResultsClone, value);
        }

        /// <summary>
        /// Airline checkboxes as the user is editing them. Index 0 is the "all" entry, and each
        /// later entry is one AirlineName from the results.
        /// </summary>
        private ObservableCollection<AirlineFilter> _airlinesFilter = new ObservableCollection<AirlineFilter>();
        public ObservableCollection<AirlineFilter> AirlinesFilter
        {
            get => _airlinesFilter;
            set => SetProperty(ref _airlinesFilter, value);
        }

        /// <summary>
        /// Last committed airline selection; CancelFilter copies it back into AirlinesFilter.
        /// </summary>
        private List<AirlineFilter> _airlinesFilterClone = new List<AirlineFilter>();
        public List<AirlineFilter> AirlinesFilterClone
        {
            get => _airlinesFilterClone;
            set => SetProperty(ref _airlinesFilterClone, value);
        }

        private CustomObservableCollection<AirlineFilter> _ticketSortBy;
        public CustomObservableCollection<AirlineFilter> TicketSortBy
        {
            get => _ticketSortBy;
            set => SetProperty(ref _ticketSortBy, value);
        }

        /// <summary>
        /// OnDoFilteringExecuted reads indexes 0, 1 and 2 as the three transit choices, so this
        /// list needs at least three entries.
        /// </summary>
        private CustomObservableCollection<AirlineFilter> _transitFilter = new CustomObservableCollection<AirlineFilter>();
        public CustomObservableCollection<AirlineFilter> TransitFilter
        {
            get => _transitFilter;
            set => SetProperty(ref _transitFilter, value);
        }
        private List<AirlineFilter> _transitFilterClone = new List<AirlineFilter>();
        public List<AirlineFilter> TransitFilterClone
        {
            get => _transitFilterClone;
            set => SetProperty(ref _transitFilterClone, value);
        }
        /// <summary>
        /// Source of the request started most recently; each search or fare call replaces it, and
        /// Destroy cancels whichever one it holds.
        /// </summary>
        private CancellationTokenSource _ct;

        private readonly IGrassAPI _api;
        /// <summary>
        /// Price ceiling for filtering. Tickets whose Price is above it are dropped. After loading
        /// it starts at Budget.Max, so no ticket is excluded.
        /// </summary>
        private long _budgetValue;
        private long _budgetValueClone;


        /// <summary>
        /// Starts true and becomes false only when loading ends. Until then OnDoSortByExecuted
        /// rolls back any sort choice.
        /// </summary>
        private bool _isBusy = true;
        public long BudgetValue { get => _budgetValue; set => SetProperty(ref _budgetValue, value); }
        public long BudgetValueClone { get => _budgetValueClone; set => SetProperty(ref _budgetValueClone, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        private bool _isNoResult;

        public bool NoResults { get => _isNoResult; set => SetProperty(ref _isNoResult, value); }
        private string _subtitle;

        public string Subtitle
        {
            get => _subtitle;
            set => SetProperty(ref _subtitle, value);
        }

        /// <summary>
        /// Slider position that OnPriceRangeChangedExecuted treats as a percentage of the price
        /// range. 100 corresponds to Budget.Max, which matches the initial BudgetValue.
        /// </summary>
        private double _priceRangePercent = 100;
        public double PriceRangePercent
        {
            get => _priceRangePercent;
            set => SetProperty(ref _priceRangePercent, value);
        }

        /// <summary>
        /// Committed slider position, restored by CancelFilter.
        /// </summary>
        private double _priceRangePercentClone = 100;
        public double PriceRangePercentClone
        {
            get => _priceRangePercentClone;
            set => SetProperty(ref _priceRangePercentClone, value);
        }
        /// <summary>
        /// Query of the current search, kept so it can be passed on. In return mode, the one that
        /// is non-null decides the subtitle and which query travels to the next page.
        /// </summary>
        public SearchIntl globalsearch_intl { get; private set; }
        public SearchDomestic globalsearch_dom { get; private set; }

        private SearchDomestic _searchQuery;
        public SearchDomestic SearchQuery
        {
            get { return _searchQuery; }
            set { SetProperty(ref _searchQuery, value); }
        }

        /// <summary>
        /// In return mode this is SearchQuery with OrgAir and DesAir swapped, because the return
        /// leg flies the other way. For a new search it is a clone of SearchQuery.
        /// </summary>
        private SearchDomestic _searchQuerybak;
        public SearchDomestic SearchQueryBak
        {
            get { return _searchQuerybak; }
            set { SetProperty(ref _searchQuerybak, value); }
        }

        /// <summary>
        /// Position in TicketSortBy of the sort that was last applied, and also the case number
        /// passed to TicketSortir. It starts at 0, price ascending, which matches the price sort
        /// done when loading ends.
        /// </summary>
        private int LastSortSelectedIndex = 0;

        private string _title = "...";
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        /// <summary>
        /// Counts domestic airline requests that have finished, whether with a parsed reply or with
        /// one of the exceptions CariDomestik catches. Results are finalized only when it reaches
        /// Constants.AirlineCodes.Length.
        /// </summary>
        private int searchingCount = 0;

        /// <summary>
        /// Makes the sort list single-select: it clears the currently selected entry, then selects
        /// the entry whose Name equals airlineFilter.Name. That name must exist in TicketSortBy.
        /// ReportItemChange makes each changed row refresh.
        /// </summary>
        public void OnSortBySelected(ListView listView, AirlineFilter airlineFilter)
        {
            var filterResult = TicketSortBy.FirstOrDefault(x => x.IsSelected);
            if (filterResult != null)
            {
                filterResult.IsSelected = false;
                TicketSortBy.ReportItemChange(filterResult);
            }
            var filterSort = TicketSortBy.FirstOrDefault(x => x.Name.Equals(airlineFilter.Name));
            filterSort.IsSelected = true;
            TicketSortBy.ReportItemChange(filterSort);
        }

        private DelegateCommand _sortCommand;
        public DelegateCommand SortCommand =>
            _sortCommand ?? (_sortCommand = new DelegateCommand(ExecuteSortCommand));

        async void ExecuteSortCommand()
        {
            // Shows the five sort labels as an action sheet, with a cancel button and no
            // destructive button.
            await _dialogService.DisplayActionSheetAsync(AppResource.SortUpper, AppResource.FormCancelUpper, null, new string[]
            {
                AppResource.SortByLowerPrice,
                AppResource.SortByHigherPrice,
                AppResource.SortByAirlines,
                AppResource.SortByDay,
                AppResource.SortByNight
            });
        }

        private DelegateCommand<object> _priceRangeChanged;
        public DelegateCommand<object> PriceRangeChanged =>
            _priceRangeChanged ?? (_priceRangeChanged = new DelegateCommand<object>(OnPriceRangeChangedExecuted));

        /// <summary>
        /// Converts the slider percentage into a price: BudgetValue = val * (Max - Min) / 100 +
        /// Min. For example, Min 500000, Max 1500000 and val 40 give 40 * 1000000 / 100 + 500000 =
        /// 900000. o must be a boxed double or the cast throws.
        /// </summary>
        void OnPriceRangeChangedExecuted(object o)
        {
            var val = (Double)o;
            if (Budget == null)
            {
                return;
            }

            // The expression is a double, and Convert.ToInt64 rounds it to the nearest whole
            // number, with halves going to the even one.
            BudgetValue = Convert.ToInt64((val * (Budget.Max - Budget.Min) / 100) + Budget.Min);

        }

        private DelegateCommand _doFilter;
        public DelegateCommand DoFiltering =>
            _doFilter ?? (_doFilter = new DelegateCommand(OnDoFilteringExecuted));

        /// <summary>
        /// Rebuilds the visible list from the full list using the transit choice, the airline
        /// checkboxes and the price ceiling, then reapplies the current sort. It commits the filter
        /// state so a later cancel returns to it, and warns when nothing matches.
        /// </summary>
        async void OnDoFilteringExecuted()
        {
            // While results are still loading, or none came, there is no full list to filter, so the
            // edits are rolled back as BATAL does.
            if (TikcetResultsClone == null)
            {
                OnCancelFilterExecuted();
                return;
            }
            List<FlightTicket> ticketCriteria = new List<FlightTicket>();

            foreach (var item in TikcetResultsClone)
            {
                // The transit flags do not depend on the ticket. Index 0 takes precedence over 1,
                // and 1 over 2. If none is selected, isCriteria stays false and no ticket passes.
                var isDirect = TransitFilter[0].IsSelected;
                var isTransitDirect = TransitFilter[1].IsSelected;
                var isTransit = TransitFilter[2].IsSelected;

                bool isCriteria = false;

                if (isDirect)
                {
                    isCriteria = true;
                }
                else if (isTransitDirect)
                {
                    // Comparisons are ordinal and case-sensitive on the prefix "Lang". Choice 1
                    // keeps tickets without that prefix, and choice 2 keeps tickets with it.
                    isCriteria = !item.StopsAirport.StartsWith("Lang", StringComparison.Ordinal);
                }
                else if (isTransit)
                {
                    isCriteria = item.StopsAirport.StartsWith("Lang", StringComparison.Ordinal);
                }

                // A ticket is kept when some selected entry's Name equals its AirlineName exactly,
                // its Price is at most BudgetValue, and it passes the transit test. With
                // BudgetValue 900000, a 900000 ticket stays and a 900001 ticket is dropped.
                if (AirlinesFilter.Any(x => x.Name.Equals(item.AirlineName) && x.IsSelected && !(item.Price > BudgetValue) && isCriteria))
                {
                    ticketCriteria.Add(item);
                }

            }

            // Sorting with LastSortSelectedIndex keeps the order the user chose after filtering.
            TikcetResults = new ObservableCollection<FlightTicket>(TicketSortir(LastSortSelectedIndex, ticketCriteria));
            // Commits the edited filters. These clones are what OnCancelFilterExecuted restores.
            AirlinesFilterClone = FlightSearchPageViewModel.Clone(AirlinesFilter.ToList());
            PriceRangePercentClone = FlightSearchPageViewModel.Clone(PriceRangePercent);
            TransitFilterClone = FlightSearchPageViewModel.Clone(TransitFilter.ToList());

            if (TikcetResults.Count < 1)
            {
                await _dialogService.DisplayAlertAsync("Tidak ada jadwal", "Tidak ada tiket yang sesuai dengan filter yang anda atur, silahkan atur kembali filter.", "OK");
            }
        }

        private DelegateCommand _cancelFilter;
        public DelegateCommand CancelFilter =>
            _cancelFilter ?? (_cancelFilter = new DelegateCommand(OnCancelFilterExecuted));

        void OnCancelFilterExecuted()
        {
            // New collection instances are assigned so the property setters raise change
            // notifications and the bound lists reload.
            AirlinesFilter = new ObservableCollection<AirlineFilter>(FlightSearchPageViewModel.Clone(AirlinesFilterClone));
            TransitFilter = new CustomObservableCollection<AirlineFilter>(FlightSearchPageViewModel.Clone(TransitFilterClone));
            PriceRangePercent = FlightSearchPageViewModel.Clone(PriceRangePercentClone);
        }
        private DelegateCommand<object> _transitSelectionCommand;
        public DelegateCommand<object> TransitSelectionCommand =>
            _transitSelectionCommand ?? (_transitSelectionCommand = new DelegateCommand<object>(TransitSelectionCommandCommand));

        void TransitSelectionCommandCommand(object transitModel)
        {
            MultiSelectCollection(transitModel, TransitFilter);
        }

        private DelegateCommand<object> _airlineSelectionCommand;
        public DelegateCommand<object> AirlineSelectionCommand =>
            _airlineSelectionCommand ?? (_airlineSelectionCommand = new DelegateCommand<object>(AirlineSelectionCommandCommand));

        void AirlineSelectionCommandCommand(object airline)
        {
            MultiSelectCollection(airline, AirlinesFilter);
        }

        /// <summary>
        /// Index 0 is the "all" entry. Tapping it selects every entry and refills the collection,
        /// clearing it and adding each entry back, so every row redraws. Tapping another entry
        /// flips it and moves it out and back in at the same index so its row refreshes. After
        /// that, index 0 is replaced to match the rest.
        /// </summary>
        void MultiSelectCollection(object airline, ObservableCollection<AirlineFilter> collection)
        {
            var airlineFilter = (AirlineFilter)airline;
            if (collection.IndexOf(airlineFilter) == 0)
            {
                var newSource = collection.Select(c =>
                {
                    c.IsSelected = true;
                    return c;
                }).ToList();

                ObservableCollection<AirlineFilter> observableAirlines = new ObservableCollection<AirlineFilter>();
                foreach (var item in newSource)
                {
                    observableAirlines.Add(item);
                }

                collection.Clear();
                foreach (var item in observableAirlines)
                {
                    collection.Add(item);
                }

            }
            else if ((collection.Count(x => x.IsSelected) < 2 && airlineFilter.IsSelected) || (airlineFilter.IsSelected && collection.Count <= 2))
            {
                return;
            }
            else
            {
                var indexOfListView = collection.IndexOf(airlineFilter);
                airlineFilter.IsSelected = !airlineFilter.IsSelected;
                collection.Remove(airlineFilter);
                collection.Insert(indexOfListView, airlineFilter);

                // Count - 1 selected entries with index 0 unselected means every airline is now
                // selected, so a new, selected "all" entry replaces index 0. A new instance is
                // inserted so the collection reports a change for that row.
                if (collection.Count(x => x.IsSelected) == collection.Count - 1 && !collection[0].IsSelected)
                {
                    var allEntry = collection[0];
                    collection.RemoveAt(0);
                    collection.Insert(0, new AirlineFilter
                    {
                        Name = allEntry.Name,
                        IsSelected = true
                    });

                    return;
                }
                else if (collection.Count(x => x.IsSelected) == collection.Count - 1 && collection[0].IsSelected)
                {
                    var allEntry = collection[0];
                    collection.RemoveAt(0);
                    collection.Insert(0, new AirlineFilter
                    {
                        Name = allEntry.Name,
                        IsSelected = false
                    });
                }
            }
        }

        private DelegateCommand _cancelSortBy;
        public DelegateCommand CancelSortBy =>
            _cancelSortBy ?? (_cancelSortBy = new DelegateCommand(OnCancelSortByExecuted));

        void OnCancelSortByExecuted()
        {
            resetSortBy();

        }

        /// <summary>
        /// Moves the selection back to the entry at LastSortSelectedIndex. At least one entry must
        /// be selected, because First throws InvalidOperationException otherwise. If the selected
        /// entry is already the applied one, nothing changes.
        /// </summary>
        void resetSortBy()
        {
            var currentSelect = TicketSortBy.First(x => x.IsSelected);

            if (currentSelect == null)
            {
                return;
            }

            if (TicketSortBy.IndexOf(currentSelect) == LastSortSelectedIndex)
            {
                return;
            }

            // toSwitch is taken before anything moves. currentSelect is reinserted at its own
            // index, so LastSortSelectedIndex still points at toSwitch afterwards.
            var toSwitch = TicketSortBy[LastSortSelectedIndex];

            var currentIndex = TicketSortBy.IndexOf(currentSelect);

            // Each changed entry is removed and reinserted at the same index so the list raises a
            // change and redraws that row.
            currentSelect.IsSelected = false;
            TicketSortBy.RemoveAt(currentIndex);
            TicketSortBy.Insert(currentIndex, currentSelect);

            toSwitch.IsSelected = true;
            TicketSortBy.RemoveAt(LastSortSelectedIndex);
            TicketSortBy.Insert(LastSortSelectedIndex, toSwitch);
        }

        private DelegateCommand _doSortBy;
        public DelegateCommand DoSortBy =>
            _doSortBy ?? (_doSortBy = new DelegateCommand(OnDoSortByExecuted));

        /// <summary>
        /// While loading, a new sort choice is rolled back. Otherwise the header is rewritten with
        /// the chosen label even when the sort is unchanged. The sort is applied to the current
        /// TikcetResults rather than to the clone, so any active filter is kept.
        /// </summary>
        void OnDoSortByExecuted()
        {
            if (IsBusy)
            {
                resetSortBy();

                return;
            }
            int newSortInt = TicketSortBy.IndexOf(TicketSortBy.First(x => x.IsSelected));

            SortByLabel = TicketSortBy[newSortInt].Name;
            HeaderLabel = string.Format("Menampilkan {0} hasil dari {1} Maskapai, diurutkan berdasarkan {2}", NumResults, NumAirlines, SortByLabel);
            if (newSortInt == LastSortSelectedIndex)
            {
                return;
            }
            LastSortSelectedIndex = newSortInt;
            TikcetResults = new ObservableCollection<FlightTicket>(TicketSortir(newSortInt, TikcetResults));
        }

        /// <summary>
        /// Maps a TicketSortBy position to a key: 0 and 1 are price up and down, 2 and 3
        /// BoardingTime, 4 and 5 DepartureTime, 6 and 7 Duration. The order of
        /// DummyData.TicketSortBy therefore decides which key each label gets. idx must be 0 to 7,
        /// because other values return null.
        /// </summary>
        private IEnumerable<FlightTicket> TicketSortir(int idx, IEnumerable<FlightTicket> data)
        {
            IEnumerable<FlightTicket> sorted = null;
            switch (idx)
            {
                case 0:
                    sorted = data.OrderBy(x => x.Price);
                    Console.WriteLine("=== TERMURAH");
                    break;
                case 1:
                    sorted = data.OrderByDescending(x => x.Price);
                    Console.WriteLine("=== TERMAHAL");
                    break;
                case 2:
                    sorted = data.OrderBy(x => x.BoardingTime);
                    Console.WriteLine("=== BERANGKAT DULUAN");
                    break;
                case 3:
                    sorted = data.OrderByDescending(x => x.BoardingTime);
                    Console.WriteLine("=== BERANGKAT BELAKANGAN");
                    break;
                case 4:
                    sorted = data.OrderBy(x => x.DepartureTime);
                    Console.WriteLine("=== TIBA DULUAN");
                    break;
                case 5:
                    sorted = data.OrderByDescending(x => x.DepartureTime);
                    Console.WriteLine("=== TIBA BELAKANGAN");
                    break;
                case 6:
                    sorted = data.OrderBy(x => x.Duration);
                    Console.WriteLine("=== TERCEPAT");
                    break;
                case 7:
                    sorted = data.OrderByDescending(x => x.Duration);
                    Console.WriteLine("=== TERLAMBAT");
                    break;
            }
            // OrderBy is stable and deferred. Callers pass the result straight to a new
            // ObservableCollection, which enumerates it before TikcetResults is replaced, even
            // when TikcetResults is the source.
            return sorted;

        }
        private DelegateCommand<FlightTicket> _flightOptions;
        public DelegateCommand<FlightTicket> FlightOptions =>
            _flightOptions ?? (_flightOptions = new DelegateCommand<FlightTicket>(OnFlightOptionsExecuted));

        /// <summary>
        /// Opens the detail page for one ticket, with FLIGHT_SHOW_NEXT set to true.
        /// </summary>
        async void OnFlightOptionsExecuted(FlightTicket flightTicket)
        {
            var param = new NavigationParameters();
            param.Add(FlightsDetailPageViewModel.FLIGHT_TICKET, flightTicket);
            param.Add(FlightsDetailPageViewModel.FLIGHT_SHOW_NEXT, true);
            await _navigationService.NavigateAsync("FlightsDetailPage", param);
        }

        private DelegateCommand<FlightTicket> _onFlightTicketSelected;
        public DelegateCommand<FlightTicket> OnFlightTicketSelected =>
            _onFlightTicketSelected ?? (_onFlightTicketSelected = new DelegateCommand<FlightTicket>(OnFlightTicketSelectedCommand));

        /// <summary>
        /// Three branches, checked in order. Pending return tickets reopen this page in return
        /// mode. Otherwise a domestic ticket goes to class selection, and any other ticket gets an
        /// international fare quote first.
        /// </summary>
        private async void OnFlightTicketSelectedCommand(FlightTicket flightTicket)
        {

            if (TikcetReturn.Count > 0)
            {
                //render return
                var parameters = new NavigationParameters();
                parameters.Add(RETURN_FLIGHT_MODE, true);
                // RenderReturnTicket adds nothing to TikcetReturn, so a ticket picked on the new
                // return-mode view model falls through to the domestic or international branch
                // below.
                parameters.Add(RETURN_FLIGHT_DATA, TikcetReturn);

                if (globalsearch_dom != null)
                {
                    parameters.Add(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_MODEL, globalsearch_dom);
                }

                if (globalsearch_intl != null)
                {
                    parameters.Add(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_MODEL, globalsearch_intl);
                }


                // The picked ticket travels as the departure leg. The return-mode page stores it
                // in depart_selected_ticket.
                parameters.Add(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_DEPART, flightTicket);
                await _navigationService.NavigateAsync("FlightSearchResult", parameters);

            }
            else if (flightTicket.IsDomestic)
            {
                var navigationParam = new NavigationParameters();
                // On a return-mode page, both legs are sent; otherwise only the picked ticket is
                // sent as the departure.
                if (depart_selected_ticket != null)
                {
                    navigationParam.Add(ClassSelectorPageViewModel.FLIGHTS_KEY, depart_selected_ticket);
                    navigationParam.Add(ClassSelectorPageViewModel.FLIGHTS_KEY_RETURN, flightTicket);


                }
                else
                {
                    navigationParam.Add(ClassSelectorPageViewModel.FLIGHTS_KEY, flightTicket);
                }
                navigationParam.Add(ClassSelectorPageViewModel.FLIGHTS_KEY_QUERY, globalsearch_dom);

                await _navigationService.NavigateAsync("ClassSelectorPage", navigationParam);
            }
            else
            {
                // Each fare request gets a new source, so Destroy can cancel it.
                _ct = new CancellationTokenSource();
                DependencyService.Get<IMessage>().Show("Mengambil Rincian Harga...");
                // The airline codes and fare IDs below are written to fareQuery, not to
                // globalsearch_intl, which goes to the summary page separately.
                var fareQuery = FlightSearchPageViewModel.Clone(globalsearch_intl);



                var param = new NavigationParameters();
                param.Add(FlightSummaryPageViewModel.FLIGHT_QUERY_INTL, globalsearch_intl);
                if (depart_selected_ticket != null)
                {
                    // Both legs take the fare from the first FlightsIntl entry, so each ticket
                    // needs at least one entry there. The airline codes are converted with
                    // Constants.AcGlobal.
                    var depFare = depart_selected_ticket.FlightsIntl[0].Fares;
                    var retFare = flightTicket.FlightsIntl[0].Fares;

                    fareQuery.AcRet = Constants.AcGlobal(flightTicket.AirlineCode);
                    fareQuery.AcDep = Constants.AcGlobal(depart_selected_ticket.AirlineCode);
                    fareQuery.SelectedIDdep = depFare.FareID;
                    fareQuery.SelectedIDret = retFare.FareID;


                    param.Add(FlightSummaryPageViewModel.FLIGHT_DEP, depart_selected_ticket);
                    param.Add(FlightSummaryPageViewModel.FLIGHT_RET, flightTicket);


                }
                else
                {
                    var depFare = flightTicket.FlightsIntl[0].Fares;

                    fareQuery.AcDep = Constants.AcGlobal(flightTicket.AirlineCode);
                    fareQuery.SelectedIDdep = depFare.FareID;

                    param.Add(FlightSummaryPageViewModel.FLIGHT_DEP, flightTicket);
                }
                try
                {
                    Console.WriteLine("INTL FARE REQ: " + Newtonsoft.Json.JsonConvert.SerializeObject(fareQuery));
                    var response = await _api.GetFaresIntl(fareQuery, Constants.Authorization, _ct.Token);

                    // The progress message is hidden before any alert or navigation, on both the
                    // success and the error path.
                    DependencyService.Get<IMessage>().Hide();
                    // The quote reports a failure inside a successful HTTP reply: its own status
                    // code is checked.
                    if (response.Status.Code != 200)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                        return;
                    }
                    // The whole quote response is passed to the summary page along with the legs
                    // and the query.
                    param.Add(FlightSummaryPageViewModel.FLIGHT_FARE, response);
                    await _navigationService.NavigateAsync("FlightSummaryPage", param);
                }
                catch (Exception e)
                {
                    // The error is reported first, then the message is hidden. For a
                    // Refit.ApiException, the body is read as ScheduleDomesticModel to show its
                    // first message. If reading it or its fields throws, the HTTP status code is
                    // shown instead. Any other exception shows its Message.
                    Utils.Utils.SendErrReport(e);
                    DependencyService.Get<IMessage>().Hide();
                    if (e is Refit.ApiException)
                    {
                        try
                        {
                            var content = ((Refit.ApiException)e).GetContentAs<ScheduleDomesticModel>();
                            await _dialogService.DisplayAlertAsync("KESALAHAN", content.Status.Message[0] ?? "", "OK");
                        }
                        catch
                        {
                            await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + ((Refit.ApiException)e).StatusCode, "OK");
                        }
                    }
                    else
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode:" + e.Message, "OK");
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the request held in _ct, empties the transit and sort lists, resets the applied
        /// sort to position 0 and rebuilds the sort list from DummyData.
        /// </summary>
        public void Destroy()
        {
            if (_ct != null)
            {
                _ct.Cancel();
            }

            TransitFilter.Clear();
            TicketSortBy.Clear();
            LastSortSelectedIndex = 0;
            TicketSortBy = new CustomObservableCollection<AirlineFilter>(FlightSearchPageViewModel.Clone(DummyData.TicketSortBy));
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Checks the entry modes in order: a passed ticket runs selection; return mode renders the
        /// passed return tickets; otherwise a new search runs, but only when a PassengerForm was
        /// passed. The domestic flag chooses which search.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(SEARCH_FLIGHT_SELECTED))
            {
                OnFlightTicketSelected.Execute(parameters.GetValue<FlightTicket>(SEARCH_FLIGHT_SELECTED));
                return;
            }

            var returnFlight = parameters.GetValue<bool>(RETURN_FLIGHT_MODE);
            if (returnFlight)
            {
                var return_data = parameters.GetValue<List<FlightTicket>>(RETURN_FLIGHT_DATA);
                depart_selected_ticket = parameters.GetValue<FlightTicket>(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_DEPART);

                // The model key can hold either query type. Anything that is not a SearchDomestic
                // is cast to SearchIntl.
                object query = parameters.GetValue<Object>(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_MODEL);
                if (query is SearchDomestic)
                {
                    globalsearch_dom = (SearchDomestic)query;
                    SearchQuery = globalsearch_dom;
                    SearchQueryBak = FlightSearchPageViewModel.Clone(SearchQuery);
                    SearchQueryBak.OrgAir = SearchQuery.DesAir;
                    SearchQueryBak.DesAir = SearchQuery.OrgAir;
                }
                else
                {
                    globalsearch_intl = (SearchIntl)query;
                    // The international query is mapped onto a SearchDomestic so the page binds to
                    // a single query type.
                    SearchQuery = new SearchDomestic
                    {
                        Origin = globalsearch_intl.Origin,
                        Destination = globalsearch_intl.Destination,
                        DepartDate = globalsearch_intl.DepartDate,
                        Flight = globalsearch_intl.Flight,
                        Adult = globalsearch_intl.Adult,
                        Child = globalsearch_intl.Child,
                        Infant = globalsearch_intl.Infant,
                        OrgAir = globalsearch_intl.OrgAir,
                        DesAir = globalsearch_intl.DesAir
                    };
                    SearchQueryBak = FlightSearchPageViewModel.Clone(SearchQuery);
                    SearchQueryBak.OrgAir = SearchQuery.DesAir;
                    SearchQueryBak.DesAir = SearchQuery.OrgAir;
                }

                RenderReturnTicket(return_data);
                return;
            }



            var passenger = parameters.GetValue<PassengerForm>(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_PASSENGER);
            var domestic = parameters.GetValue<bool>(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_DOMESTIC);
            if (passenger == null)
            {
                return;
            }
            FligthPassenger = passenger;
            if (domestic)
            {
                // SearchQueryBak here is a clone without the airport swap used in return mode.
                SearchQuery = parameters.GetValue<SearchDomestic>(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_MODEL);
                SearchQueryBak = FlightSearchPageViewModel.Clone(SearchQuery);
                try
                {
                    // Schedules one main-thread callback per airline code, and each callback calls
                    // CariDomestik for that code. The callbacks run after this loop has returned,
                    // and CariDomestik handles its own request errors.
                    foreach (var air in Constants.AirlineCodes)
                    {
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await CariDomestik(parameters.GetValue<SearchDomestic>(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_MODEL), air);
                        });
                    }



                }
                catch (Refit.ApiException e)
                {
                    var content = e.GetContentAs<ScheduleDomesticModel>();

                    await _dialogService.DisplayAlertAsync("KESALAHAN", "" + content.Status.Message, "OK");
                }
            }
            else
            {
                var query = parameters.GetValue<SearchIntl>(FlightSearchPageViewModel.FORM_FLIGHT_PARAMETER_MODEL);
                SearchQuery = new SearchDomestic
                {
                    Origin = query.Origin,
                    Destination = query.Destination,
                    DepartDate = query.DepartDate,
                    Flight = query.Flight,
                    Adult = query.Adult,
                    Child = query.Child,
                    Infant = query.Infant,
                    OrgAir = query.OrgAir,
                    DesAir = query.DesAir
                };
                SearchQueryBak = FlightSearchPageViewModel.Clone(SearchQuery);
                try
                {
                    // CariInternasional is async void and catches its own request errors,
                    // displaying them itself.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CariInternasional(query);
                    });

                }
                catch (Refit.ApiException e)
                {
                    var content = e.GetContentAs<ScheduleDomesticModel>();

                    await _dialogService.DisplayAlertAsync("KESALAHAN", "" + content.Status.Message, "OK");
                }
            }

        }

        /// <summary>
        /// Fills the return-leg page from tickets that were already fetched, so no request is made.
        /// The subtitle shows Destination before Origin because the return leg flies back. A null
        /// ReturnDate formats as empty text.
        /// </summary>
        void RenderReturnTicket(List<FlightTicket> return_data)
        {
            Title = "Pencarian Pulang";
            if (globalsearch_dom != null)
            {
                Subtitle = string.Format("{0} ✈ {1} • {2}", globalsearch_dom.Destination, globalsearch_dom.Origin, globalsearch_dom.ReturnDate?.ToString("ddd, dd-MM-yyyy"));
            }
            else
            {
                Subtitle = string.Format("{0} ✈ {1} • {2}", globalsearch_intl.Destination, globalsearch_intl.Origin, globalsearch_intl.ReturnDate?.ToString("ddd, dd-MM-yyyy"));
            }


            // One airline entry per distinct AirlineName is added after the "all" entry, and new,
            // separate instances go into the clone list.
            foreach (var item in return_data.GroupBy(x => x.AirlineName))
            {
                AirlinesFilter.Add(new AirlineFilter { Name = item.Key, IsSelected = true });
                AirlinesFilterClone.Add(new AirlineFilter { Name = item.Key, IsSelected = true });
            }
            TikcetResults = new ObservableCollection<FlightTicket>(return_data);

            // The same finishing steps as a completed search: sort by price, keep the full copy,
            // set the budget range and the header. They are skipped when the list is empty.
            IsBusy = false;
            if (TikcetResults.Count < 1)
            {
                NoResults = true;
                return;
            }

            TikcetResults = new ObservableCollection<FlightTicket>(TikcetResults.OrderBy(x => x.Price));
            TikcetResultsClone = new List<FlightTicket>(FlightSearchPageViewModel.Clone(TikcetResults));
            Budget = new BudgetFilter
            {
                Min = TikcetResults.Min(x => x.Price),
                Max = TikcetResults.Max(x => x.Price),
            };
            BudgetValue = Budget.Max;
            BudgetValueClone = Budget.Max;
            SetHeader();
        }

        /// <summary>
        /// Sends a single international request and parses the JSON text with Newtonsoft. A non-200
        /// status inside the reply shows its first message and pops the page before finishing, so
        /// IsBusy stays true. Departure legs fill TikcetResults and the airline filter; return legs
        /// fill TikcetReturn when present.
        /// </summary>
        async void CariInternasional(SearchIntl searchIntl)
        {
            Title = "Pencarian Pergi";
            Subtitle = string.Format("{0} ✈ {1} • {2}", searchIntl.Origin, searchIntl.Destination, searchIntl.DepartDate.ToString("ddd, dd-MM-yyyy"));
            globalsearch_intl = searchIntl;
            Console.WriteLine("=== SEARCHING ALL,," + searchIntl.Flight);

            _ct = new CancellationTokenSource();
            try
            {
                var response = await _api.GetScheduleIntl(searchIntl, Constants.Authorization, _ct.Token);
                string responseJson = await response.Content.ReadAsStringAsync();
                Console.WriteLine("INTL RESP: " + responseJson);

                var responseCasted = Newtonsoft.Json.JsonConvert.DeserializeObject<ScheduleIntlModel>(responseJson);

                if (responseCasted.Status.Code != 200)
                {
                    Console.WriteLine("NOT FOUND ");
                    await _dialogService.DisplayAlertAsync("KESALAHAN", responseCasted.Status.Message[0] ?? "", "OK");
                    await App.Current.MainPage.Navigation.PopAsync();
                    return;
                }

                foreach (var item in responseCasted.Details.Schedule.Departure)
                {
                    var ticket = new FlightTicket(item);
                    TikcetResults.Add(ticket);

                    var airlineFilter = new AirlineFilter
                    {
                        Name = ticket.AirlineName,
                        IsSelected = true
                    };

                    // An airline is added to the filter only the first time its name appears, so
                    // each airline has one checkbox.
                    if (!AirlinesFilter.Any(x => x.Name.Equals(ticket.AirlineName)))
                    {
                        AirlinesFilter.Add(airlineFilter);
                    }
                }

                AirlinesFilterClone = FlightSearchPageViewModel.Clone(AirlinesFilter.ToList());
                Console.WriteLine("Return ticket populated");
                if (responseCasted.Details.Schedule.Return != null)
                {
                    foreach (var item in responseCasted.Details.Schedule.Return)
                    {
                        TikcetReturn.Add(new FlightTicket(item));
                    }
                }
            }
            catch (Refit.ApiException e)
            {
                Utils.Utils.SendErrReport(e);
                Console.WriteLine("API ERROR: " + e.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
            }
            catch (System.Net.Http.HttpRequestException e1)
            {
                Utils.Utils.SendErrReport(e1);
                Console.WriteLine("HTTP ERROR: " + e1.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + e1.Message, "OK");
            }
            catch (System.Net.WebException e1)
            {
                Utils.Utils.SendErrReport(e1);
                Console.WriteLine("HTTP ERROR: " + e1.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e1.Message, "OK");
            }

            // Reached after a parsed reply or a caught exception, so the page stops showing busy
            // either way.
            IsBusy = false;
            if (TikcetResults.Count < 1)
            {
                NoResults = true;
                return;
            }

            // Sorting by price ascending matches LastSortSelectedIndex 0 and the TicketSortBy[0]
            // label used by SetHeader. For prices 980000, 750000 and 1200000, the order becomes
            // 750000, 980000, 1200000, Budget is 750000 to 1200000, and BudgetValue is 1200000.
            TikcetResults = new ObservableCollection<FlightTicket>(TikcetResults.OrderBy(x => x.Price));
            TikcetResultsClone = new List<FlightTicket>(FlightSearchPageViewModel.Clone(TikcetResults));
            Budget = new BudgetFilter
            {
                Min = TikcetResults.Min(x => x.Price),
                Max = TikcetResults.Max(x => x.Price),
            };
            BudgetValue = Budget.Max;
            BudgetValueClone = Budget.Max;
            SetHeader();
        }

        /// <summary>
        /// The header of a loaded list: its count, the airlines in it ("Semua Maskapai" is no
        /// airline) and the first sort, which the loaded list is in.
        /// </summary>
        void SetHeader()
        {
            NumResults = TikcetResults.Count;
            // With 12 tickets and AirlinesFilter holding "all" plus three airlines, the header
            // reports 12 results from 3 airlines.
            NumAirlines = AirlinesFilter.Count - 1;
            SortByLabel = TicketSortBy[0].Name;
            HeaderLabel = string.Format("Menampilkan {0} hasil dari {1} Maskapai, diurutkan berdasarkan {2}", NumResults, NumAirlines, SortByLabel);
        }

        /// <summary>
        /// Requests one airline's domestic schedule, given by ac, and writes that code onto the
        /// passed query. Every call adds to the shared lists and to searchingCount. The call whose
        /// count reaches the number of airline codes sorts and finalizes the results.
        /// </summary>
        async System.Threading.Tasks.Task CariDomestik(SearchDomestic searchDomestic, string ac)
        {
            Title = "Pencarian Pergi";
            Subtitle = string.Format("{0} ✈ {1} • {2}", searchDomestic.Origin, searchDomestic.Destination, searchDomestic.DepartDate.ToString("ddd, dd-MM-yyyy"));
            globalsearch_dom = searchDomestic;
            searchDomestic.AirlineCode = ac;

            Console.WriteLine("=== SEARCHING " + ac + ",," + searchDomestic.Flight + ",, " + searchDomestic.DepartDate);
            _ct = new CancellationTokenSource();
            // A local copy of the source is taken so the timer cancels this call's request even
            // after later calls replace _ct.
            var ct = _ct;

            try
            {
                // This is a one-shot timer that cancels this airline's request after 10 seconds.
                // The cancellation ends in the TaskCanceledException handler, which still counts
                // this airline as finished.
                Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(10), () =>
                {
                    ct.Cancel();
                    return false; // True = Repeat again, False = Stop the timer
                });
                var response = await _api.GetScheduleDomestic(searchDomestic, Constants.Authorization, ct.Token);
                string responseJson = await response.Content.ReadAsStringAsync();

                Console.WriteLine("RES: " + responseJson);
                // The exact text "TotalFare": "", with one space after the colon becomes "0", so
                // that the field is read from "0" instead of an empty string. Other spacing is not
                // matched.
                var responseCasted = Newtonsoft.Json.JsonConvert.DeserializeObject<ScheduleDomesticModel>(responseJson.Replace("\"TotalFare\": \"\",", "\"TotalFare\": \"0\","));
                // Counted before the status check, so a non-200 reply still counts as a finished
                // airline.
                searchingCount++;

                if (responseCasted.Status.Code == 200)
                {
                    foreach (var item in responseCasted.Details.Schedule.Departure)
                    {
                        var ticket = new FlightTicket(item);
                        // The airline code reported in the reply's Details.Ac is stored on each
                        // ticket.
                        ticket.AirlineCodeReal = responseCasted.Details.Ac;
                        TikcetResults.Add(ticket);

                        var airlineFilter = new AirlineFilter
                        {
                            Name = ticket.AirlineName,
                            IsSelected = true
                        };

                        // An airline is added to the filter only once, however many replies
                        // contain it.
                        if (!AirlinesFilter.Any(x => x.Name.Equals(ticket.AirlineName)))
                        {
                            AirlinesFilter.Add(airlineFilter);
                        }
                    }

                    AirlinesFilterClone = FlightSearchPageViewModel.Clone(AirlinesFilter.ToList());
                    // Return tickets are collected only for round trips whose response carries a
                    // Return list.
                    if (searchDomestic.Flight == FlightModes.RoundTrip && responseCasted.Details.Schedule.Return != null)
                    {
                        Console.WriteLine("Return ticket populated");
                        foreach (var item in responseCasted.Details.Schedule.Return)
                        {
                            TikcetReturn.Add(new FlightTicket(item));
                        }
                    }
                }
                else
                {
                    Console.WriteLine(ac + " NOT FOUND");
                }
            }
            catch (Refit.ApiException e)
            {
                Utils.Utils.SendErrReport(e);
                Console.WriteLine("API ERROR: " + e.Content);
                searchingCount++;
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                Console.WriteLine(ac + " CANCELLED!");
                searchingCount++;
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                Utils.Utils.SendErrReport(e);
                Console.WriteLine("HTTP ERROR: " + e.Message);
                searchingCount++;
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + e.Message, "OK");
            }
            catch (System.Net.WebException e)
            {
                Utils.Utils.SendErrReport(e);
                Console.WriteLine("HTTP ERROR: " + e.Message);
                searchingCount++;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
            catch (Newtonsoft.Json.JsonReaderException e)
            {
                Utils.Utils.SendErrReport(e);
                searchingCount++;
            }


            // This check runs on every call, but it is true only for the call whose increment
            // makes the count equal the number of airline codes. That call then runs the same
            // finishing steps as the international search.
            if (searchingCount == Constants.AirlineCodes.Length)
            {
                //after all maskapai are search
                IsBusy = false;
                if (TikcetResults.Count < 1)
                {
                    NoResults = true;
                    return;
                }

                TikcetResults = new ObservableCollection<FlightTicket>(TikcetResults.OrderBy(x => x.Price));
                TikcetResultsClone = new List<FlightTicket>(FlightSearchPageViewModel.Clone(TikcetResults));
                Budget = new BudgetFilter
                {
                    Min = TikcetResults.Min(x => x.Price),
                    Max = TikcetResults.Max(x => x.Price),
                };
                BudgetValue = Budget.Max;
                BudgetValueClone = Budget.Max;
                SetHeader();
            }

        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
    }
}
