/*
 * Purchase form for one tour. On arrival it builds a pax picker with one entry per available
 * place. Each time the picker changes, the command multiplies the tour's per-pax down payment and
 * price by the number of pax chosen. MinDp starts at that computed down payment, and the amount
 * the user types into the DP field then overwrites it. All figures come from the TourDetail passed
 * in under TOUR_KEY, so the commands assume OnNavigatedTo has already run.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Converters;
using TorvoNex.Models.Tours;

namespace TorvoNex.ViewModels.Tours
{
    /// <summary>
    /// The purchase form of a tour: the number of pax gives the minimal DP and the total.
    /// </summary>
    public class TourIssuedPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// PARAMETERS TO RECEIVE: the TourDetail bought.
        /// </summary>
        public static readonly string TOUR_KEY = "tour.issued.key";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        public TourIssuedPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        private TourDetail _tour;
        public TourDetail Tour
        {
            get => _tour;
            set => SetProperty(ref _tour, value);
        }

        private List<string> _paxSelector;
        public List<string> PaxSelector
        {
            get => _paxSelector;
            set => SetProperty(ref _paxSelector, value);
        }

        // -1: nothing picked yet, so the hint shows and the DP and total stay hidden.
        private int _paxSelectedIdx = -1;
        public int PaxSelectedIdx
        {
            get => _paxSelectedIdx;
            set => SetProperty(ref _paxSelectedIdx, value);
        }

        private double _dpAmount;
        public double DpAmount
        {
            get => _dpAmount;
            set => SetProperty(ref _dpAmount, value);
        }

        private double _fullPaymentTotal;
        public double FullPaymentTotal
        {
            get => _fullPaymentTotal;
            set => SetProperty(ref _fullPaymentTotal, value);
        }

        private double _minDp;
        public double MinDp
        {
            get => _minDp;
            set => SetProperty(ref _minDp, value);
        }

        private DelegateCommand _selectedPaxIndexChanged;
        public DelegateCommand SelectedPaxIndexChanged =>
            _selectedPaxIndexChanged ?? (_selectedPaxIndexChanged = new DelegateCommand(OnSelectedPaxIndexChangedExecuted));

        void OnSelectedPaxIndexChangedExecuted()
        {
            // Skipped at -1, so the amounts keep their last values instead of being computed for
            // zero pax.
            if (PaxSelectedIdx < 0) return;
            // Entry i of PaxSelector reads "i+1 pax", so index 2 means 3 pax. With a per-pax
            // DpAmount of 500000 and a Price of 2000000, this gives DpAmount 1500000 and
            // FullPaymentTotal 6000000.
            var pax = PaxSelectedIdx + 1;
            DpAmount = Tour.DpAmount * pax;
            FullPaymentTotal = Tour.Price * pax;
            // The DP entry starts at the minimum.
            MinDp = DpAmount;
        }

        private DelegateCommand<string> _dpTextChanged;
        public DelegateCommand<string> DpTextChanged =>
            _dpTextChanged ?? (_dpTextChanged = new DelegateCommand<string>(OnDpTextChangedExecuted));

        void OnDpTextChangedExecuted(string text)
        {
            // RupiahFormatConverter.ParseDigits turns the typed text into a number, which replaces
            // the minimum computed from the pax count.
            MinDp = RupiahFormatConverter.ParseDigits(text);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(TOUR_KEY))
            {
                Tour = parameters.GetValue<TourDetail>(TOUR_KEY);
                // PaxAvailable is cast to int. A value of 4 gives "1 pax" through "4 pax", and 0
                // gives an empty picker.
                PaxSelector = Enumerable.Range(1, (int)Tour.PaxAvailable).Select(n => $"{n} pax").ToList();
            }
        }
    }
}
