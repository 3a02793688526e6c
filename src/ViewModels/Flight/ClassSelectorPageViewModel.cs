/*
 * Drives a page where the user picks a fare class for each leg of a chosen departure ticket and,
 * when given, a return ticket, then asks the API for a fare breakdown and opens the summary page.
 * OnNavigatedTo reads the tickets and the search query from the navigation parameters. It may swap
 * a ticket for one rebuilt by GetClassesForGaruda, then fills Flights and FlightsReturn. Class
 * taps move the single selected fare within a leg and re-insert the changed items so bound lists
 * redraw them. NextStep joins the selected fare IDs into the request. Every API call shares the
 * _ct token source, which each NextStep and Dispose cancel.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.Models.Flight;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// Prism view model; Dispose and INavigatedAware tie it to the page's lifetime, so requests can
    /// be cancelled when the page goes away.
    /// </summary>
    public class ClassSelectorPageViewModel : BindableBase, IDisposable, INavigatedAware
    {

        #region Services

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Each view model has its own token source; a fare request replaces it, and Dispose
        /// cancels whatever request of this view model is current.
        /// </summary>
        public CancellationTokenSource _ct;
        #endregion

        #region Constructor

        public ClassSelectorPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Refit builds the IGrassAPI client against Constants.API_ENDPOINT; the Newtonsoft
            // serializer makes request and reply bodies follow the models' Json.NET mappings.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            _ct = new CancellationTokenSource();
            // The page starts busy and stays so until OnNavigatedTo has loaded the classes;
            // _isBusy is initialised to true for the same reason.
            IsBusy = true;


            // In the designer no navigation happens, so embedded sample JSON fills both directions
            // to give the layout something to render.
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                IsBusy = false;
                //offline sample data
                var single = JsonConvert.DeserializeObject<FlightTicket>("{\"BoardingTime\":\"2018-09-09 07:00\",\"DepartureTime\":\"2018-09-09 16:15\",\"BoardingAirport\":\"CGK\",\"DepartureAirport\":\"DPS\",\"FlightTime\":\"2jam 15 mnt\",\"Stops\":2,\"Duration\":135,\"IsDomestic\":true,\"StopsAirport\":\"1 kali Transit\",\"Price\":2419237,\"PriceCoret\":\"Rp2.498.500\",\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/SJ.png\",\"AirlineCode\":\"SJ\",\"FlightNo\":\"SJ224,IN250\",\"AirlineName\":\"Sriwijaya Air\",\"FlightsDom\":[{\"FlightNo\":\"SJ224\",\"AirlineCode\":\"SJ\",\"AirlineName\":\"Sriwijaya Air\",\"Transit\":\"0\",\"STD\":\"CGK\",\"STA\":\"SRG\",\"ETD\":\"2018-09-09 07:00\",\"ETA\":\"2018-09-09 08:05\",\"Durasi\":\"65\",\"Fares\":[{\"SubClass\":\"G\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":2,\"TotalFare\":480500,\"selectedIDdep\":\"C227882073\",\"NTA\":470750,\"EstimationPrice\":472212,\"RealPrice\":472212,\"PriceCoret\":\"Rp480.500\",\"IsSelected\":true},{\"SubClass\":\"V\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":524500,\"selectedIDdep\":\"C227882074\",\"NTA\":512750,\"EstimationPrice\":514512,\"RealPrice\":514512,\"PriceCoret\":\"Rp524.500\",\"IsSelected\":false},{\"SubClass\":\"T\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":568500,\"selectedIDdep\":\"C227882075\",\"NTA\":554750,\"EstimationPrice\":556812,\"RealPrice\":556812,\"PriceCoret\":\"Rp568.500\",\"IsSelected\":false},{\"SubClass\":\"Q\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":612500,\"selectedIDdep\":\"C227882076\",\"NTA\":596750,\"EstimationPrice\":599112,\"RealPrice\":599112,\"PriceCoret\":\"Rp612.500\",\"IsSelected\":false},{\"SubClass\":\"N\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":656500,\"selectedIDdep\":\"C227882077\",\"NTA\":638750,\"EstimationPrice\":641412,\"RealPrice\":641412,\"PriceCoret\":\"Rp656.500\",\"IsSelected\":false},{\"SubClass\":\"M\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":711500,\"selectedIDdep\":\"C227882078\",\"NTA\":691250,\"EstimationPrice\":694288,\"RealPrice\":694288,\"PriceCoret\":\"Rp711.500\",\"IsSelected\":false},{\"SubClass\":\"L\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":766500,\"selectedIDdep\":\"C227882079\",\"NTA\":743750,\"EstimationPrice\":747162,\"RealPrice\":747162,\"PriceCoret\":\"Rp766.500\",\"IsSelected\":false},{\"SubClass\":\"K\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":810500,\"selectedIDdep\":\"C227882080\",\"NTA\":785750,\"EstimationPrice\":789462,\"RealPrice\":789462,\"PriceCoret\":\"Rp810.500\",\"IsSelected\":false},{\"SubClass\":\"H\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":854500,\"selectedIDdep\":\"C227882081\",\"NTA\":827750,\"EstimationPrice\":831762,\"RealPrice\":831762,\"PriceCoret\":\"Rp854.500\",\"IsSelected\":false},{\"SubClass\":\"B\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":898500,\"selectedIDdep\":\"C227882082\",\"NTA\":869750,\"EstimationPrice\":874062,\"RealPrice\":874062,\"PriceCoret\":\"Rp898.500\",\"IsSelected\":false},{\"SubClass\":\"W\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":942500,\"selectedIDdep\":\"C227882083\",\"NTA\":911750,\"EstimationPrice\":916362,\"RealPrice\":916362,\"PriceCoret\":\"Rp942.500\",\"IsSelected\":false},{\"SubClass\":\"S\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":975500,\"selectedIDdep\":\"C227882084\",\"NTA\":943250,\"EstimationPrice\":948088,\"RealPrice\":948088,\"PriceCoret\":\"Rp975.500\",\"IsSelected\":false},{\"SubClass\":\"Y\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1011800,\"selectedIDdep\":\"C227882085\",\"NTA\":977900,\"EstimationPrice\":982985,\"RealPrice\":982985,\"PriceCoret\":\"Rp1.011.800\",\"IsSelected\":false}],\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/SJ.png\"},{\"FlightNo\":\"IN250\",\"AirlineCode\":\"IN\",\"AirlineName\":\"NAM Air\",\"Transit\":\"0\",\"STD\":\"SRG\",\"STA\":\"DPS\",\"ETD\":\"2018-09-09 14:05\",\"ETA\":\"2018-09-09 16:15\",\"Durasi\":\"70\",\"Fares\":[{\"SubClass\":\"D\",\"ClassLabel\":\"Business\",\"Ac\":\"IN\",\"SeatAvb\":2,\"TotalFare\":2018000,\"selectedIDdep\":\"C227882086\",\"NTA\":1934500,\"EstimationPrice\":1947025,\"RealPrice\":1947025,\"PriceCoret\":\"Rp2.018.000\",\"IsSelected\":true},{\"SubClass\":\"C\",\"ClassLabel\":\"Business\",\"Ac\":\"IN\",\"SeatAvb\":6,\"TotalFare\":2194000,\"selectedIDdep\":\"C227882087\",\"NTA\":2102500,\"EstimationPrice\":2116225,\"RealPrice\":2116225,\"PriceCoret\":\"Rp2.194.000\",\"IsSelected\":false}],\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/IN.png\"}],\"FlightsIntl\":[]}");
                Flights = new CustomObservableCollection<Models.APIModels.Flight.FlightDom>(single.FlightsDom);
                Ticket = single;

                //single flight for returns
                var returns = JsonConvert.DeserializeObject<FlightTicket>("{\"BoardingTime\":\"2018-09-20 17:00\",\"DepartureTime\":\"2018-09-20 19:50\",\"BoardingAirport\":\"CGK\",\"DepartureAirport\":\"DPS\",\"FlightTime\":\"1jam 50 mnt\",\"Stops\":0,\"Duration\":110,\"IsDomestic\":true,\"StopsAirport\":\"Langsung\",\"Price\":768312,\"PriceCoret\":\"Rp788.500\",\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/SJ.png\",\"AirlineCode\":\"SJ\",\"FlightNo\":\"SJ260\",\"AirlineName\":\"Sriwijaya Air\",\"FlightsDom\":[{\"FlightNo\":\"SJ260\",\"AirlineCode\":\"SJ\",\"AirlineName\":\"Sriwijaya Air\",\"Transit\":\"0\",\"STD\":\"CGK\",\"STA\":\"DPS\",\"ETD\":\"2018-09-20 17:00\",\"ETA\":\"2018-09-20 19:50\",\"Durasi\":\"110\",\"Fares\":[{\"SubClass\":\"V\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":788500,\"selectedIDdep\":\"D228214854\",\"NTA\":764750,\"EstimationPrice\":768312,\"RealPrice\":768312,\"PriceCoret\":\"Rp788.500\",\"IsSelected\":true},{\"SubClass\":\"T\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":843500,\"selectedIDdep\":\"D228214855\",\"NTA\":817250,\"EstimationPrice\":821188,\"RealPrice\":821188,\"PriceCoret\":\"Rp843.500\",\"IsSelected\":false},{\"SubClass\":\"Q\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":920500,\"selectedIDdep\":\"D228214856\",\"NTA\":890750,\"EstimationPrice\":895212,\"RealPrice\":895212,\"PriceCoret\":\"Rp920.500\",\"IsSelected\":false},{\"SubClass\":\"N\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":997500,\"selectedIDdep\":\"D228214857\",\"NTA\":964250,\"EstimationPrice\":969238,\"RealPrice\":969238,\"PriceCoret\":\"Rp997.500\",\"IsSelected\":false},{\"SubClass\":\"M\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1096500,\"selectedIDdep\":\"D228214858\",\"NTA\":1058750,\"EstimationPrice\":1064412,\"RealPrice\":1064412,\"PriceCoret\":\"Rp1.096.500\",\"IsSelected\":false},{\"SubClass\":\"L\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1195500,\"selectedIDdep\":\"D228214859\",\"NTA\":1153250,\"EstimationPrice\":1159588,\"RealPrice\":1159588,\"PriceCoret\":\"Rp1.195.500\",\"IsSelected\":false},{\"SubClass\":\"K\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1294500,\"selectedIDdep\":\"D228214860\",\"NTA\":1247750,\"EstimationPrice\":1254762,\"RealPrice\":1254762,\"PriceCoret\":\"Rp1.294.500\",\"IsSelected\":false},{\"SubClass\":\"H\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1393500,\"selectedIDdep\":\"D228214861\",\"NTA\":1342250,\"EstimationPrice\":1349938,\"RealPrice\":1349938,\"PriceCoret\":\"Rp1.393.500\",\"IsSelected\":false},{\"SubClass\":\"B\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1492500,\"selectedIDdep\":\"D228214862\",\"NTA\":1436750,\"EstimationPrice\":1445112,\"RealPrice\":1445112,\"PriceCoret\":\"Rp1.492.500\",\"IsSelected\":false},{\"SubClass\":\"W\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1591500,\"selectedIDdep\":\"D228214863\",\"NTA\":1531250,\"EstimationPrice\":1540288,\"RealPrice\":1540288,\"PriceCoret\":\"Rp1.591.500\",\"IsSelected\":false},{\"SubClass\":\"S\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1663000,\"selectedIDdep\":\"D228214864\",\"NTA\":1599500,\"EstimationPrice\":1609025,\"RealPrice\":1609025,\"PriceCoret\":\"Rp1.663.000\",\"IsSelected\":false},{\"SubClass\":\"Y\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1723500,\"selectedIDdep\":\"D228214865\",\"NTA\":1657250,\"EstimationPrice\":1667188,\"RealPrice\":1667188,\"PriceCoret\":\"Rp1.723.500\",\"IsSelected\":false}],\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/SJ.png\",\"SelectedPrice\":768312}],\"FlightsIntl\":[]}");
                // The design-time return list is a plain ObservableCollection, matching the
                // FlightsReturn property type.
                FlightsReturn = new ObservableCollection<FlightDom>(returns.FlightsDom);
                TicketReturn = returns;
                // Forces the return section to show in the designer; at run time ReturnVisible is
                // set only at the end of OnNavigatedTo.
                ReturnVisible = true;


            }
        }
        #endregion

        #region Declarations
        /// <summary>
        /// Navigation parameter keys shared with the pages that navigate here. OnNavigatedTo reads
        /// the back flag, both tickets and both queries under these keys.
        /// </summary>
        public static readonly string FLIGHTS_KEY = "flights_key";
        public static readonly string FLIGHTS_BACK_TO_SEARCHING = "flights_back_searching";
        public static readonly string FLIGHTS_KEY_RETURN = "flights_key_ret";
        public static readonly string FLIGHTS_KEY_MODE = "flights_key_mode";
        public static readonly string FLIGHTS_KEY_QUERY = "flights_key_query";
        public static readonly string FLIGHTS_KEY_QUERY_INTL = "flights_key_query_intl";

        /// <summary>
        /// Nothing is saved when leaving; pending requests are cancelled through Dispose instead.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Caption for the busy overlay: the class-loading text at first, replaced by NextStep
        /// while fare details load.
        /// </summary>
        private string _loadingTitle = "Mengambil Data Kelas";

        private CustomObservableCollection<FlightDom> _flights;
        /// <summary>
        /// One FlightDom per leg of the departure ticket, each holding its own Fares list from
        /// which one entry is marked IsSelected.
        /// </summary>
        public CustomObservableCollection<FlightDom> Flights
        {
            get => _flights; set => SetProperty(ref _flights, value);
        }

        /// <summary>
        /// Stays null for a one-way trip; NextStep uses that null to decide whether return IDs and
        /// the return airline code are sent.
        /// </summary>
        public ObservableCollection<FlightDom> FlightsReturn
        {
            get => _flightsRet; set => SetProperty(ref _flightsRet, value);
        }

        private ObservableCollection<FlightDom> _flightsRet;

        private FlightTicket _ticket;
        /// <summary>
        /// The departure ticket as received, forwarded to the summary page. Flights may come from a
        /// rebuilt ticket while this keeps the original.
        /// </summary>
        public FlightTicket Ticket
        {
            get => _ticket; set => SetProperty(ref _ticket, value);
        }

        private FlightTicket _ticketRet;
        /// <summary>
        /// Null for a one-way trip; passed to the summary page as it is either way.
        /// </summary>
        public FlightTicket TicketReturn
        {
            get => _ticketRet; set => SetProperty(ref _ticketRet, value);
        }

        private bool _isReturnVisible;
        /// <summary>
        /// True only when a return ticket was passed in, set after both lists are loaded.
        /// </summary>
        public bool ReturnVisible
        {
            get => _isReturnVisible; set => SetProperty(ref _isReturnVisible, value);
        }
        private DateTime _depDate;
        public DateTime DepDate
        {
            get => _depDate; set => SetProperty(ref _depDate, value);
        }



        /// <summary>
        /// Must be set before GetClassesForGaruda runs, since that reads origin, destination, dates
        /// and passenger counts from it; OnNavigatedTo assigns it first.
        /// </summary>
        public SearchDomestic FlightQuery
        {
            get;
            private set;
        }

        private DateTime? _retDate;
        public DateTime? RetDate
        {
            get => _retDate; set => SetProperty(ref _retDate, value);
        }


        public string LoadingTitle
        {
            get { return _loadingTitle; }
            set { SetProperty(ref _loadingTitle, value); }
        }

        /// <summary>
        /// Starts true so the loading state shows before any data arrives.
        /// </summary>
        private bool _isBusy = true;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        #endregion

        #region Commands

        private DelegateCommand<FareDom> _classClicked;

        /// <summary>
        /// Created once on first access and reused, so the view always binds to the same command
        /// instance.
        /// </summary>
        public DelegateCommand<FareDom> ClassClikced =>
            _classClicked ?? (_classClicked = new DelegateCommand<FareDom>(OnClassClikcedExecuted));

        /// <summary>
        /// Moves the selection in one departure leg to the tapped fare. The leg is matched by
        /// FlightNo and the fare by SelectedIDdep. Example: fares [G selected, V, T] and T tapped
        /// gives lastSelectedIndex 0 and newClassIndex 2. T is set selected and re-inserted at 2, G
        /// is cleared and re-inserted at 0, and the leg's SelectedPrice becomes T's RealPrice.
        /// </summary>
        private void OnClassClikcedExecuted(FareDom fare)
        {
            FlightDom leg = Flights.FirstOrDefault(x => x.FlightNo.Equals(fare.FlightNo));

            int index = Flights.IndexOf(leg);

            Console.WriteLine($"{leg.ScrollX} CLASS: {fare.ClassLabel} {fare.RealPrice} {fare.Ac} {leg.AirlineName} -{fare.SelectedIDdep}- ");
            FareDom newClass = leg.Fares.FirstOrDefault(x => x.SelectedIDdep.Equals(fare.SelectedIDdep));

            FareDom lastSelectedClass = leg.Fares.FirstOrDefault(x => x.IsSelected == true);
            int lastSelectedIndex = leg.Fares.IndexOf(lastSelectedClass);
            int newClassIndex = leg.Fares.IndexOf(newClass);

            // Tapping the fare that is already selected changes nothing; returning here also keeps
            // it from being toggled off.
            if (newClassIndex == lastSelectedIndex)
                return;

            newClass.IsSelected = !newClass.IsSelected;
            // Removing and re-inserting at the same index raises collection-change events, which
            // makes the bound list redraw that one fare with its new IsSelected value.
            leg.Fares.RemoveAt(newClassIndex);
            leg.Fares.Insert(newClassIndex, newClass);

            // lastSelectedIndex is -1 when no fare in the leg was selected; there is then nothing
            // to clear.
            if (lastSelectedIndex >= 0)
            {
                lastSelectedClass.IsSelected = false;
                leg.Fares.RemoveAt(lastSelectedIndex);
                leg.Fares.Insert(lastSelectedIndex, lastSelectedClass);
            }


            leg.SelectedPrice = fare.RealPrice;
            // The whole leg is re-inserted in Flights for the same redraw reason, so its price and
            // fare row refresh.
            Flights.RemoveAt(index);
            Flights.Insert(index, leg);

            // The message key is FlightNo plus Std, so only the subscriber for this leg gets it.
            // The payload is the last scroll offset recorded by ScrollClassDep.
            Xamarin.Forms.MessagingCenter.Send(this, leg.FlightNo + leg.Std, LastScrollDep);
        }





        private DelegateCommand<FareDom> _classRetClicked;

        public DelegateCommand<FareDom> ClassRetClikced =>
            _classRetClicked ?? (_classRetClicked = new DelegateCommand<FareDom>(OnClassRetClikcedExecuted));

        /// <summary>
        /// Same selection move for a return leg. Fares are matched by SelectedIDRet because return
        /// fares carry their ID there, and the scroll offset comes from lastScrollRet.
        /// </summary>
        private void OnClassRetClikcedExecuted(FareDom fare)
        {
            FlightDom leg = FlightsReturn.FirstOrDefault(x => x.FlightNo.Equals(fare.FlightNo));

            int index = FlightsReturn.IndexOf(leg);

            Console.WriteLine($"CLASS ret: {fare.ClassLabel} {fare.RealPrice} {fare.Ac} {leg.AirlineName} {leg.Fares.Count} -{fare.SelectedIDdep}- ");
            // Return fares rebuilt by GetClassesForGaruda in mode 2 have their ID renamed into
            // SelectedIDRet, so this lookup works for them too.
            FareDom newClass = leg.Fares.FirstOrDefault(x => x.SelectedIDRet.Equals(fare.SelectedIDRet));

            FareDom lastSelectedClass = leg.Fares.FirstOrDefault(x => x.IsSelected == true);
            int lastSelectedIndex = leg.Fares.IndexOf(lastSelectedClass);
            int newClassIndex = leg.Fares.IndexOf(newClass);

            if (newClassIndex == lastSelectedIndex)
                return;

            newClass.IsSelected = !newClass.IsSelected;
            leg.Fares.RemoveAt(newClassIndex);
            leg.Fares.Insert(newClassIndex, newClass);

            if (lastSelectedIndex >= 0)
            {
                lastSelectedClass.IsSelected = false;
                leg.Fares.RemoveAt(lastSelectedIndex);
                leg.Fares.Insert(lastSelectedIndex, lastSelectedClass);
            }


            leg.SelectedPrice = fare.RealPrice;
            FlightsReturn.RemoveAt(index);
            FlightsReturn.Insert(index, leg);

            Xamarin.Forms.MessagingCenter.Send(this, leg.FlightNo + leg.Std, lastScrollRet);
        }








        private DelegateCommand<object> _scrollClassDep;

        public DelegateCommand<object> ScrollClassDep =>
            _scrollClassDep ?? (_scrollClassDep = new DelegateCommand<object>(OnScrollClassDepExecuted));

        /// <summary>
        /// The command parameter must be a boxed double; any other type makes this unboxing throw
        /// InvalidCastException.
        /// </summary>
        private void OnScrollClassDepExecuted(object obj)
        {
            LastScrollDep = (double)obj;
        }

        public double LastScrollDep { get; private set; }

        private DelegateCommand _nextStep;

        public DelegateCommand NextStep =>
            _nextStep ?? (_nextStep = new DelegateCommand(OnNextStepExecuted));

        /// <summary>
        /// Builds the fare-detail request from the current selections and, on success, navigates to
        /// FlightSummaryPage with the query, both tickets and the fare reply.
        /// </summary>
        private async void OnNextStepExecuted()
        {
            // One entry per leg, being the selected fare or null where the leg has none. The
            // enumerable is lazy and is evaluated when aggregated below.
            IEnumerable<FareDom> selectedClass = Flights.Select(x => x.Fares.FirstOrDefault(y => y.IsSelected));
            IEnumerable<FareDom> selectedClassRet = null;
            if (FlightsReturn != null)
                selectedClassRet = FlightsReturn.Select(x => x.Fares.FirstOrDefault(y => y.IsSelected));


            // Joins the legs' IDs with commas, taking Ac from the first leg. Legs with IDs C1 and
            // C2 give C1,C2, while a single leg yields its own FareDom unchanged.
            var selection = selectedClass.Aggregate((i, j) => new FareDom { SelectedIDdep = i.SelectedIDdep + "," + j.SelectedIDdep, Ac = i.Ac });
            FareDom selectionRet = null;
            if (FlightsReturn != null && selectedClassRet != null)
                selectionRet = selectedClassRet.Aggregate((i, j) => new FareDom { SelectedIDRet = i.SelectedIDRet + "," + j.SelectedIDRet, Ac = i.Ac });




            Console.WriteLine($"DEP = {selection.SelectedIDdep} - {selection.Ac}");

            if (FlightsReturn != null)
                Console.WriteLine($"RET = {selectionRet.SelectedIDRet} - {selectionRet.Ac}");




            //continue to details

            if (_ct != null)
                _ct.Cancel();
            _ct = new CancellationTokenSource();

            try
            {
                // The request is built from FlightSearchPageViewModel.Clone(FlightQuery), while
                // FlightQuery itself is what the summary page receives.
                SearchDomestic searchTicket = FlightSearchPageViewModel.Clone(FlightQuery);
                // The departure airline code comes from the ticket, while the return code goes
                // through Constants.AcGlobal on the first return fare's Ac.
                searchTicket.AcDep = Ticket.AirlineCodeReal;
                if (FlightsReturn != null)
                    searchTicket.AcRet = Constants.AcGlobal(selectionRet.Ac);
                // Strips runs of commas from both ends of the joined IDs. A null ID joins as empty
                // text, so null and C2 give ,C2 and this leaves C2; commas in the middle remain.
                searchTicket.SelectedIDdep = Regex.Replace(selection.SelectedIDdep, "(^,+|,+$)", "");

                if (FlightsReturn != null)
                    searchTicket.SelectedIDret = Regex.Replace(selectionRet.SelectedIDRet, "(^,+|,+$)", "");

                IsBusy = true;
                LoadingTitle = "Mengambil Rincian Harga";
                // Awaited with the new token, so cancelling it ends this call with an exception
                // that the catch block handles.
                var fare = await _api.GetFares(searchTicket, Constants.Authorization, _ct.Token);
                // The API can answer with an error code in the body; the first status message is
                // then shown and the page stays put.
                if (fare.Status.Code != 200)
                {
                    IsBusy = false;
                    await _dialogService.DisplayAlertAsync("KESALAHAN",
                        fare.Status.Message[0] ?? "", "OK");
                }
                else
                {
                    // TicketReturn is added even when it is null, so the summary page always finds
                    // the FLIGHT_RET key.
                    var navigationParameters = new NavigationParameters();
                    navigationParameters.Add(FlightSummaryPageViewModel.FLIGHT_QUERY_DOM, FlightQuery);
                    navigationParameters.Add(FlightSummaryPageViewModel.FLIGHT_DEP, Ticket);
                    navigationParameters.Add(FlightSummaryPageViewModel.FLIGHT_RET, TicketReturn);
                    navigationParameters.Add(FlightSummaryPageViewModel.FLIGHT_FARE, fare);
                    // Busy is cleared before navigating so the overlay is gone if the user comes
                    // back to this page.
                    IsBusy = false;
                    await _navigationService.NavigateAsync("FlightSummaryPage", navigationParameters);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR GET FARE: " + ex.Message);
                // Every failure is reported before it is sorted by type below.
                Utils.Utils.SendErrReport(ex);
                IsBusy = false;
                // For an HTTP error the body is first read as a ScheduleDomesticModel to show its
                // message. If that parse fails, the inner catch shows the HTTP status code
                // instead.
                if (ex is ApiException)
                {
                    try
                    {
                        var errContent = ((ApiException)ex).GetContentAs<ScheduleDomesticModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            errContent.Status.Message[0] ?? "", "OK");
                    }
                    catch
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            $"Terjadi kesalahan tak terduga, httpstatus: {((ApiException)ex).StatusCode}", "OK");
                    }
                }
                else if (ex.Message.Contains("task was canceled."))
                    return;
                else
                {
                    // Any other failure shows its exception message to the user.
                    await _dialogService.DisplayAlertAsync("KESALAHAN",
                        "Terjadi kesalahan tak terduga, errcode: " + ex.Message, "OK");
                }
            }

        }





        private DelegateCommand<object> _scrollClassRet;

        public DelegateCommand<object> ScrollClassRet =>
            _scrollClassRet ?? (_scrollClassRet = new DelegateCommand<object>(OnScrollClassRetExecuted));

        private void OnScrollClassRetExecuted(object obj)
        {
            lastScrollRet = (double)obj;
        }

        /// <summary>
        /// Offset from the last return-list scroll, sent with each return class change as the
        /// counterpart of LastScrollDep.
        /// </summary>
        public double lastScrollRet { get; private set; }


        #endregion

        #region Method Navigation
        /// <summary>
        /// Loads the page from its navigation parameters: the departure ticket and the domestic
        /// query are required, and the return ticket is optional.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            #region Handle going back from flight result

            // A true back flag means a later page sent the user back toward the search. This page
            // then goes back again at once and loads nothing.
            if (parameters.ContainsKey(FLIGHTS_BACK_TO_SEARCHING))
            {
                if (parameters.GetValue<bool>(FLIGHTS_BACK_TO_SEARCHING))
                {
                    await _navigationService.GoBackAsync();
                    return;
                }
            }

            #endregion

            FlightTicket ticket = parameters.GetValue<FlightTicket>(FLIGHTS_KEY);
            FlightTicket ticketRet = parameters.GetValue<FlightTicket>(FLIGHTS_KEY_RETURN);
            SearchDomestic flightSearch = parameters.GetValue<SearchDomestic>(FLIGHTS_KEY_QUERY);
            parameters.GetValue<SearchIntl>(FLIGHTS_KEY_QUERY_INTL);

            //no parameter no service
            if (ticket == null || flightSearch == null)
                return;

            if (flightSearch != null)
            {
                // Query and dates are stored before any class lookup, since GetClassesForGaruda
                // reads FlightQuery.
                RetDate = flightSearch.ReturnDate;
                DepDate = flightSearch.DepartDate;
                FlightQuery = flightSearch;
            }

            if (ticket != null)
            {
                // Mode 1 asks for departure classes. The result is either the same ticket or one
                // rebuilt from the schedule-class reply, and only its legs feed the list.
                FlightTicket classes = await GetClassesForGaruda(ticket, 1);
                Console.WriteLine($"PASS PARAM: {JsonConvert.SerializeObject(ticket)} ----- " + JsonConvert.SerializeObject(classes));
                Flights = new CustomObservableCollection<Models.APIModels.Flight.FlightDom>(classes.FlightsDom);
                Ticket = ticket;
            }
            if (ticketRet != null)
            {
                // Mode 2 runs only after the departure lookup has finished, because both lookups
                // share the _ct token source.
                FlightTicket classes = await GetClassesForGaruda(ticketRet, 2);
                FlightsReturn = new ObservableCollection<FlightDom>(classes.FlightsDom);

                TicketReturn = ticketRet;


                Console.WriteLine($"PASS PARAM RET:" + JsonConvert.SerializeObject(ticketRet) + $"-----" + JsonConvert.SerializeObject(classes));
                Console.WriteLine("** RETURN MODE DETECTED");




            }
            // Cleared only after both directions are filled, so the page shows its lists all at
            // once.
            IsBusy = false;
            ReturnVisible = ticketRet != null;
        }

        /// <summary>
        /// Replaces a ticket whose first leg has a flight number starting with GA and at most one
        /// fare with one built from GetScheduleClass, which lists that leg's classes. Mode 1
        /// queries the outbound route and date; any other mode swaps origin and destination and
        /// uses the return date. On error or cancellation the original ticket comes back.
        /// </summary>
        private async Task<FlightTicket> GetClassesForGaruda(FlightTicket ticket, int mode)
        {
            //intercept for garuda, but only if one leg, because garuda doesn't
            //have domestic connection via two different connection
            IEnumerable<FareDom> garudaSeq = ticket.FlightsDom.Select(x => x.Fares.FirstOrDefault(y => x.FlightNo.StartsWith("GA", StringComparison.Ordinal)
                                                                                                        && !(x.Fares.Count > 1)));  //no sequence number fare for garuda
            // Only the first leg decides; if it yields null the ticket comes back unchanged and no
            // request is made.
            if (garudaSeq.ElementAt(0) == null)
                return ticket;
            Console.WriteLine("LOLOS: " + (garudaSeq == null));
            // Always a one-way query with airline GA, using the passenger counts from the search.
            ScheduleClass classQuery = new ScheduleClass
            {
                Ac = "GA",
                Org = FlightQuery.Origin,
                Des = FlightQuery.Destination,
                Flight = FlightModes.OneWay,
                DepartDate = FlightQuery.DepartDate,
                Adt = FlightQuery.Adult,
                Chd = FlightQuery.Child,
                Inf = FlightQuery.Infant
            };
            if (mode == 1)
            {
                // Joins the legs' fare IDs with commas as in NextStep and sends them as the
                // selected departure ID.
                FareDom selectionGaruda = garudaSeq.Aggregate((i, j) => new FareDom { SelectedIDdep = i.SelectedIDdep + "," + j.SelectedIDdep, Ac = i.Ac });
                classQuery.SelectedIDdep = selectionGaruda.SelectedIDdep;
            }
            else
            {
                classQuery.Org = FlightQuery.Destination;
                classQuery.Des = FlightQuery.Origin;
                classQuery.DepartDate = (DateTime)FlightQuery.ReturnDate;
                FareDom selectionGaruda = garudaSeq.Aggregate((i, j) => new FareDom { SelectedIDRet = i.SelectedIDRet + "," + j.SelectedIDRet, Ac = i.Ac });
                // The request model has a single ID field, so the joined return IDs go into
                // SelectedIDdep.
                classQuery.SelectedIDdep = selectionGaruda.SelectedIDRet;  //use same variable name, just selectedIDret actually

            }

            //get single garuda's class from Garuda's API
            Console.WriteLine("REQ CLASS: " + JsonConvert.SerializeObject(classQuery));
            try
            {
                // Uses the token current at call time, so a later cancel of _ct stops this
                // request.
                ScheduleDomesticModel garudaReply = await _api.GetScheduleClass(classQuery, Constants.Authorization, _ct.Token);
                Console.WriteLine("CLASSES: ----- " + JsonConvert.SerializeObject(garudaReply));
                // An error code in the reply shows the first message, pops the current page off
                // the main navigation stack and returns the original ticket.
                if (garudaReply.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN",
                        garudaReply.Status.Message[0] ?? "", "OK");
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                    return ticket;

                }
                else
                {
                    if (mode == 2)
                        garudaReply = JsonConvert.DeserializeObject<ScheduleDomesticModel>(JsonConvert.SerializeObject(garudaReply).Replace("selectedIDdep", "selectedIDret"));
                    // Only the first departure schedule entry of the reply is used to build the
                    // new ticket.
                    FlightTicket gaTicket = new FlightTicket(garudaReply.Details.Schedule.Departure[0]);
                    Console.WriteLine("NGGO RETURN: " + JsonConvert.SerializeObject(gaTicket));
                    return gaTicket;
                }
            }
            catch (Exception ex)
            {
                Utils.Utils.SendErrReport(ex);
                // Clears busy first so the error alert is not hidden behind the loading overlay.
                IsBusy = false;
                if (ex is ApiException)
                {
                    try
                    {
                        var errContent = ((ApiException)ex).GetContentAs<ScheduleDomesticModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            errContent.Status.Message[0] ?? "", "OK");
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            $"Terjadi kesalahan tak terduga, errcode: {((ApiException)ex).StatusCode}", "OK");
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                    }

                }
                else if (ex.Message.Contains("task was canceled."))
                    return ticket;
                else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN",
                        "Terjadi kesalahan tak terduga, httpcode: " + ex.Message, "OK");
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                }

            }
            // After an error alert and pop the original ticket is still returned, so OnNavigatedTo
            // can finish filling the lists.
            return ticket;
        }

        #endregion
        //dispose, called when back is pressed
        public void Dispose()
        {
            // Cancels this view model's token, which stops its class or fare request that is still
            // pending.
            _ct.Cancel();
            // Cancelling only signals the token; requests using it end with an exception that
            // their own catch blocks handle.
            Console.WriteLine("TASK CANCELLED!");
        }

    }


}
