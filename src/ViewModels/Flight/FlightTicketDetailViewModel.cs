/*
 * Shows one flight booking report by splitting a ReportTransaction into departing and return
 * itinerary lists that the ticket detail page binds to. The constructor parses the embedded sample
 * report and shows it, so CurrentTransaction and both lists are filled from the start.
 * OnNavigatedTo replaces them when navigation hands in a transaction under TRANSACTION_KEY. Within
 * this class ShowTransaction is the only code that sets the four bindable properties. It replaces
 * the collections instead of editing them, so each call raises property changes, and ReturnMode
 * follows from whether any return leg was found.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Models.APIModels.Flight;
using System.Collections.ObjectModel;
using System.Linq;
using Refit;
using TorvoNex.Models.APIModels.Login;
using Xamarin.Essentials;
using Prism.Services;
using TorvoNex.Resources;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// View model for the ticket detail screen: the transaction handed in under TRANSACTION_KEY
    /// (the booking reply's), its legs split into departing and return. Until then it shows the
    /// sample report embedded in the constructor.
    /// </summary>
    public class FlightTicketDetailViewModel : BindableBase, INavigatedAware
    {
        /// <summary>Navigation parameter key of the ReportTransaction to show.</summary>
        public static readonly string TRANSACTION_KEY = "flight.ticket.transaction";

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The report being shown. ShowTransaction sets it first, then reads its booking list back
        /// through the CurrentTransaction property.
        /// </summary>
        private ReportTransaction _curTrans;
        /// <summary>
        /// True when the shown transaction has at least one return leg; it stays false until
        /// ShowTransaction decides.
        /// </summary>
        private bool _isReturnMode = false;

        /// <summary>
        /// Each list starts with one zero-priced itinerary whose Commission has Member and Nrc at
        /// zero, so item reads of TotalPrice and Commission find values. The constructor's
        /// ShowTransaction call replaces both lists before the constructor returns.
        /// </summary>
        private ObservableCollection<ReportItinerary> _depIter = new ObservableCollection<ReportItinerary> { new ReportItinerary {
                TotalPrice=0, Commission = new Models.APIModels.Flight.TransactionCommission { Member=0, Nrc = 0 } } };
        private ObservableCollection<ReportItinerary> _retIter = new ObservableCollection<ReportItinerary> { new ReportItinerary {
                TotalPrice=0, Commission = new Models.APIModels.Flight.TransactionCommission { Member=0, Nrc = 0 } } };
        
        /// <summary>
        /// Runs the sample through the same ShowTransaction path that navigation uses, so the page
        /// has content even when it is opened without a TRANSACTION_KEY parameter.
        /// </summary>
        public FlightTicketDetailViewModel(INavigationService navigationService,IPageDialogService dialogService) {

            this._dialogService = dialogService;
            this._navigationService = navigationService;

            // Sample report in the shape FlightReportDetailModel expects. If details or
            // transactions were missing, the next line would throw inside the constructor.
            const string dummy = "{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Berhasil mendapatkan detail report\"        ]    },    \"details\": {        \"transactions\": {            \"id\": 1691721,            \"user_id\": 2,            \"buyer_id\": 150,            \"trip_type_id\": \"R\",            \"adt\": 1,            \"chd\": 0,            \"inf\": 0,            \"total_fare\": 1548000,            \"created_at\": \"2018-10-16 19:08:41\",            \"updated_at\": \"2018-10-16 19:08:51\",            \"expired\": \"2018-10-16 21:54:40\",            \"device\": \"android\",            \"status\": \"booking\",            \"origin\": \"CGK\",            \"destination\": \"DPS\",            \"airlines_code\": \"JT\",            \"pnr\": \"PYXHJU\",            \"commission\": {                \"nrc\": 28000,                \"np\": 14,                \"fsb\": 47000,                \"member\": 47000            },            \"first_flight_number\": \"JT32\",            \"buyer\": {                \"name\": \"Sample Buyer\",                \"email\": \"sample.buyer@mail.example\",                \"phone\": \"08000000000\"            },            \"booking\": [                {                    \"id\": 151,                    \"airlines_transaction_id\": 1691721,                    \"airlines_code\": \"JT\",                    \"origin\": \"CGK\",                    \"destination\": \"DPS\",                    \"paxpaid\": 774000,                    \"status\": \"booking\",                    \"nta\": 724000,                    \"nra\": 50000,                    \"segments\": 1,                    \"pr\": 0,                    \"departure_date\": \"2018-10-17\",                    \"return_date\": \"1970-01-01\",                    \"departure_etd\": \"2018-10-17 07:20\",                    \"departure_eta\": \"2018-10-17 10:10\",                    \"return_etd\": \"1970-01-01 07:00\",                    \"return_eta\": \"1970-01-01 07:00\",                    \"transaction_commission\": {                        \"id\": 46,                        \"airlines_booking_id\": 151,                        \"nra\": 50000,                        \"pusat\": 12500,                        \"nrc\": 14000,                        \"np\": \"0.00000\",                        \"fsb\": 23500,                        \"member\": 23500,                        \"upline\": 0,                        \"share\": 0,                        \"created_at\": \"2018-10-16 19:08:51\",                        \"updated_at\": \"2018-10-16 19:08:51\"                    },                    \"itineraries\": [                        {                            \"id\": 189,                            \"airlines_booking_id\": 151,                            \"pnr\": \"PYXHJU\",                            \"depart_return_id\": \"d\",                            \"leg\": 1,                            \"flight_number\": \"JT32\",                            \"class\": \"N\",                            \"std\": \"CGK\",                            \"sta\": \"DPS\",                            \"etd\": \"2018-10-17 07:20:00\",                            \"eta\": \"2018-10-17 10:10:00\",                            \"stop\": 0                        }                    ]                },                {                    \"id\": 152,                    \"airlines_transaction_id\": 1691721,                    \"airlines_code\": \"QG\",                    \"origin\": \"DPS\",                    \"destination\": \"CGK\",                    \"paxpaid\": 774000,                    \"status\": \"booking\",                    \"nta\": 724000,                    \"nra\": 50000,                    \"segments\": 1,                    \"pr\": 0,                    \"departure_date\": \"1970-01-01\",                    \"return_date\": \"2018-10-23\",                    \"departure_etd\": \"1970-01-01 07:00\",                    \"departure_eta\": \"1970-01-01 07:00\",                    \"return_etd\": \"2018-10-23 16:10\",                    \"return_eta\": \"2018-10-23 17:00\",                    \"transaction_commission\": {                        \"id\": 47,                        \"airlines_booking_id\": 152,                        \"nra\": 50000,                        \"pusat\": 12500,                        \"nrc\": 14000,                        \"np\": \"0.00000\",                        \"fsb\": 23500,                        \"member\": 23500,                        \"upline\": 0,                        \"share\": 0,                        \"created_at\": \"2018-10-16 19:08:51\",                        \"updated_at\": \"2018-10-16 19:08:51\"                    },                    \"itineraries\": [                        {                            \"id\": 190,                            \"airlines_booking_id\": 152,                            \"pnr\": \"NHYKCQ\",                            \"depart_return_id\": \"r\",                            \"leg\": 1,                            \"flight_number\": \"QG681\",                            \"class\": \"H\",                            \"std\": \"DPS\",                            \"sta\": \"CGK\",                            \"etd\": \"2018-10-23 16:10:00\",                            \"eta\": \"2018-10-23 17:00:00\",                            \"stop\": 0                        },{                            \"id\": 192,                            \"airlines_booking_id\": 153,                            \"pnr\": \"JANTVK\",                            \"depart_return_id\": \"r\",                            \"leg\": 2,                            \"flight_number\": \"QG698\",                            \"class\": \"D\",                            \"std\": \"SUB\",                            \"sta\": \"DPS\",                            \"etd\": \"2018-10-19 18:10:00\",                            \"eta\": \"2018-10-19 20:05:00\",                            \"stop\": 0                        }                    ]                }            ],            \"passengers\": [                {                    \"id\": 186,                    \"airlines_transaction_id\": 1691721,                    \"type\": \"adt\",                    \"title\": \"MR\",                    \"first_name\": \"Test\",                    \"last_name\": \"Passenger\",                    \"birth_date\": \"0000-00-00\",                    \"national\": \"Indonesia\"                }            ]        }    }}";
            // With the sample, booking 151 gives one departing leg (JT32) and booking 152 gives
            // two return legs (QG681, QG698). DepIter therefore holds one item and RetIter two,
            // and ReturnMode becomes true.
            ShowTransaction(JsonConvert.DeserializeObject<FlightReportDetailModel>(dummy).Details.Transactions);
        }

        /// <summary>
        /// Shows the transaction: its legs go to DepIter and RetIter by their depart_return_id.
        /// </summary>
        public void ShowTransaction(ReportTransaction transaction)
        {
            // Set before the lists are built, because the loops below read Booking through this
            // property and not through the parameter.
            CurrentTransaction = transaction;
            // Legs are gathered in booking order, then in each booking's own itinerary order; one
            // booking may hold legs of only one direction, as in the sample.
            var retFlight = new List<ReportItinerary>();
            var depFlight = new List<ReportItinerary>();
            // Matching is exact and case-sensitive: only "d" counts as departing and only "r" as
            // return, and a leg with any other value goes into neither list. Booking, every
            // Itineraries list and every DepartReturnId must be non-null, because Select, Where
            // and Equals dereference them.
            foreach (var item in CurrentTransaction.Booking.Select(x => x.Itineraries.Where(c => c.DepartReturnId.Equals("d"))))
            {
                depFlight.AddRange(item);
            }
            // A second pass over the same bookings collects return legs, which keeps each list in
            // booking order instead of interleaving the two directions.
            foreach (var item in CurrentTransaction.Booking.Select(x => x.Itineraries.Where(c => c.DepartReturnId.Equals("r"))))
            {
                retFlight.AddRange(item);
            }
            // A one-way transaction yields an empty return list, so ReturnMode becomes false; the
            // flag is set before the lists are replaced.
            ReturnMode = retFlight.Count > 0;
            // New collections are built and assigned instead of clearing the old ones. SetProperty
            // then sees a different reference and raises the change that makes the view rebind.
            DepIter = new ObservableCollection<ReportItinerary>(depFlight);
            RetIter = new ObservableCollection<ReportItinerary>(retFlight);
        }

        /// <summary>
        /// The transaction shown. Setting it directly does not rebuild DepIter, RetIter or
        /// ReturnMode; only ShowTransaction keeps all four in step.
        /// </summary>
        public ReportTransaction CurrentTransaction
        {
            get => _curTrans;
            set => SetProperty(ref _curTrans, value);
        }
        /// <summary>
        /// Departing legs of CurrentTransaction, which are those whose depart_return_id is "d".
        /// </summary>
        public ObservableCollection<ReportItinerary> DepIter
        {
            get => _depIter;
            set => SetProperty(ref _depIter, value);
        }
        /// <summary>
        /// Return legs, which are those whose depart_return_id is "r"; the list is empty for a
        /// one-way trip.
        /// </summary>
        public ObservableCollection<ReportItinerary> RetIter
        {
            get => _retIter;
            set => SetProperty(ref _retIter, value);
        }

        /// <summary>
        /// Whether the shown transaction has return legs. It is a plain flag, and setting it
        /// directly does not change the lists.
        /// </summary>
        public bool ReturnMode
        {
            get => _isReturnMode;
            set => SetProperty(ref _isReturnMode, value);
        }
        /// <summary>
        /// Nothing is stored on leaving the page; the shown transaction stays in the view model.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// The is-pattern admits only a non-null ReportTransaction, so a missing or null value
        /// under TRANSACTION_KEY leaves the current transaction on screen, which at first is the
        /// sample. The method is virtual, so a derived view model can extend or replace this
        /// handling.
        /// </summary>
        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetValue<ReportTransaction>(TRANSACTION_KEY) is ReportTransaction transaction)
                ShowTransaction(transaction);
        }

    }
}
