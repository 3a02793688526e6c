using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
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
using TorvoNex.Views.Flight;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// View model of the booking summary ("FlightSummaryPage"): the chosen tickets and their fare
    /// quote, one traveller per passenger searched (each filled in on FlightTravelerFiller), the
    /// contact (FlightContactFiller), then the booking or the booking and issuing in one go, which
    /// opens the ticket.
    /// </summary>
    public class FlightSummaryPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Keys the summary is opened with: the query (SearchDomestic or SearchIntl), the outbound
        /// and return FlightTicket (no return on a one-way trip) and the fare quote (FareUpdated).
        /// </summary>
        public static readonly string FLIGHT_QUERY_DOM = "flight.query.dom";
        public static readonly string FLIGHT_QUERY_INTL = "flight.query.intl";
        public static readonly string FLIGHT_DEP = "flight.dep";
        public static readonly string FLIGHT_RET = "flight.ret";
        public static readonly string FLIGHT_FARE = "flight.fare";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        private bool _intlMode;
        private List<FlightTicket> _tickets;
        private FareUpdated _fare;
        private ObservableCollection<FlightTraveler> _travelers;
        private FlightContact _contact = new FlightContact();
        private bool _isBusy;
        private string _loadingTitle;
        private DelegateCommand<FlightTraveler> _travelerClicked;
        private DelegateCommand _contactClicked;
        private DelegateCommand _flightBookingAction;
        private DelegateCommand _flightBookingIssuedAction;

        public FlightSummaryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public bool IntlMode { get => _intlMode; set => SetProperty(ref _intlMode, value); }
        /// <summary>The outbound ticket, then the return ticket of a round trip.</summary>
        public List<FlightTicket> Tickets { get => _tickets; set => SetProperty(ref _tickets, value); }
        public FareUpdated Fare { get => _fare; set => SetProperty(ref _fare, value); }
        public ObservableCollection<FlightTraveler> Travelers { get => _travelers; set => SetProperty(ref _travelers, value); }
        public FlightContact Contact { get => _contact; set => SetProperty(ref _contact, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public string LoadingTitle { get => _loadingTitle; set => SetProperty(ref _loadingTitle, value); }

        /// <summary>Called by FlightTravelerFillerViewModel with the saved copy of a traveller: it replaces the row of the same Id.</summary>
        public void UpdateTravelerView(FlightTraveler traveler)
        {
            Travelers[Travelers.IndexOf(Travelers.First(x => x.Id == traveler.Id))] = traveler;
        }

        public DelegateCommand<FlightTraveler> TravelerClicked =>
            _travelerClicked ?? (_travelerClicked = new DelegateCommand<FlightTraveler>(OnTravelerClicked));

        async void OnTravelerClicked(FlightTraveler traveler)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new FlightTravelerFiller(traveler, this, IntlMode)));
        }

        public DelegateCommand ContactClicked =>
            _contactClicked ?? (_contactClicked = new DelegateCommand(OnContactClicked));

        async void OnContactClicked()
        {
            await _navigationService.NavigateAsync("FlightContactFiller", new NavigationParameters
            {
                { FlightContactFillerViewModel.CONTACT_KEY, FlightSearchPageViewModel.Clone(Contact) }
            });
        }

        public DelegateCommand FlightBookingAction =>
            _flightBookingAction ?? (_flightBookingAction = new DelegateCommand(() => Book(false)));

        public DelegateCommand FlightBookingIssuedAction =>
            _flightBookingIssuedAction ?? (_flightBookingIssuedAction = new DelegateCommand(() => Book(true)));

        /// <summary>
        /// Sends client_id, fare_id, the contact (name, phone, email) and the travellers in order
        /// as JSON text under "passengers"; the reply's transaction opens FlightTicketDetail.
        /// </summary>
        async void Book(bool issued)
        {
            var body = new Dictionary<string, string>
            {
                { "client_id", Constants.ClientId },
                { "fare_id", Fare.Details.FareID },
                { "name", Contact.Name },
                { "phone", Contact.Phone },
                { "email", Contact.Email },
                { "passengers", JsonConvert.SerializeObject(Travelers.Select(Passenger)) },
            };

            LoadingTitle = issued ? "Memproses Tiket" : "Memproses Booking";
            IsBusy = true;
            try
            {
                var response = issued
                    ? await _api.FlightBookingIssued(body, Constants.Authorization, CancellationToken.None)
                    : await _api.FlightBooking(body, Constants.Authorization, CancellationToken.None);
                var reply = JsonConvert.DeserializeObject<FlightReportDetailModel>(await response.Content.ReadAsStringAsync());
                IsBusy = false;
                if (reply.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", reply.Status.Message[0] ?? "", "OK");
                    return;
                }
                await _navigationService.NavigateAsync("FlightTicketDetail", new NavigationParameters
                {
                    { FlightTicketDetailViewModel.TRANSACTION_KEY, reply.Details.Transactions }
                });
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + e.Message, "OK");
            }
        }

        /// <summary>
        /// A traveller in the booking's passenger keys: the title by the adult titles (MR, MRS, MS)
        /// or the child and infant ones (MSTR, MISS), the name split at the first space (a single
        /// word is both names), the passport fields only on an international trip.
        /// </summary>
        Dictionary<string, string> Passenger(FlightTraveler t)
        {
            var adult = t.Age == FlightTraveler.Ages.Adult;
            var titles = adult ? new[] { "MR", "MRS", "MS" } : new[] { "MSTR", "MISS" };
            var name = (t.Name ?? "").Trim();
            var space = name.IndexOf(' ');
            var passenger = new Dictionary<string, string>
            {
                { "type", adult ? "adt" : t.Age == FlightTraveler.Ages.Child ? "chd" : "inf" },
                { "title", titles.ElementAtOrDefault(t.Title) },
                { "first_name", space < 0 ? name : name.Substring(0, space) },
                { "last_name", space < 0 ? name : name.Substring(space + 1).Trim() },
                { "birth_date", t.Birthday.ToString("yyyy-MM-dd") },
                { "phone", t.Phone },
                { "national", Constants.Nationlities.ElementAtOrDefault(t.SelectedNat)?.Name },
            };
            if (IntlMode)
            {
                passenger["passport"] = t.Uid;
                passenger["passport_country"] = Constants.Nationlities.ElementAtOrDefault(t.SelectedPassNat)?.Name;
                passenger["passport_expiry"] = t.PassValidity.ToString("yyyy-MM-dd");
            }
            return passenger;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Back from the contact form with the contact filled in.
            if (parameters.GetValue<FlightContact>(FlightContactFillerViewModel.CONTACT_KEY) is FlightContact contact)
            {
                Contact = contact;
                return;
            }
            if (!parameters.ContainsKey(FLIGHT_FARE))
            {
                return;
            }

            IntlMode = parameters.ContainsKey(FLIGHT_QUERY_INTL);
            long adult, child, infant;
            if (IntlMode)
            {
                var query = parameters.GetValue<SearchIntl>(FLIGHT_QUERY_INTL);
                (adult, child, infant) = (query.Adult, query.Child, query.Infant);
            }
            else
            {
                var query = parameters.GetValue<SearchDomestic>(FLIGHT_QUERY_DOM);
                (adult, child, infant) = (query.Adult, query.Child, query.Infant);
            }
            var ret = parameters.GetValue<FlightTicket>(FLIGHT_RET);
            Tickets = new[] { parameters.GetValue<FlightTicket>(FLIGHT_DEP), ret }.Where(x => x != null).ToList();
            Fare = parameters.GetValue<FareUpdated>(FLIGHT_FARE);

            // Index counts within the age group: "Dewasa 1", "Dewasa 2", "Anak 1"...
            var travelers = new ObservableCollection<FlightTraveler>();
            foreach (var (age, count) in new[] { (FlightTraveler.Ages.Adult, adult), (FlightTraveler.Ages.Child, child), (FlightTraveler.Ages.Infant, infant) })
            {
                for (int i = 0; i < count; i++)
                {
                    travelers.Add(new FlightTraveler { Id = travelers.Count, Age = age, Index = i });
                }
            }
            Travelers = travelers;
        }
    }
}
