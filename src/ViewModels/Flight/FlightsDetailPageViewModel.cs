using System;
using System.Collections.Generic;
using System.Globalization;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Converters;
using TorvoNex.Models.Flight;
using TorvoNex.Services;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// View model for the legs of one ticket ("FlightsDetailPage"). LANJUTKAN hands the ticket
    /// back to the result list, which picks it as a tap on its row would.
    /// </summary>
    public class FlightsDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Keys the page is opened with: the FlightTicket, and whether the price and LANJUTKAN
        /// show (bool).
        /// </summary>
        public static readonly string FLIGHT_TICKET = "flight.ticket";
        public static readonly string FLIGHT_SHOW_NEXT = "flight.show.next";

        private readonly INavigationService _navigationService;
        private FlightTicket _ticket;
        private IEnumerable<object> _flights;
        private bool _showNextStepButton;
        private long _ticketPrice;
        private string _ticketPriceCoret;
        private DelegateCommand _continueAction;

        public FlightsDetailPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// The legs: the ticket's FlightsDom, or FlightsIntl for an international ticket.
        /// </summary>
        public IEnumerable<object> Flights
        {
            get => _flights;
            set => SetProperty(ref _flights, value);
        }

        public bool ShowNextStepButton
        {
            get => _showNextStepButton;
            set => SetProperty(ref _showNextStepButton, value);
        }

        public long TicketPrice
        {
            get => _ticketPrice;
            set => SetProperty(ref _ticketPrice, value);
        }

        public string TicketPriceCoret
        {
            get => _ticketPriceCoret;
            set => SetProperty(ref _ticketPriceCoret, value);
        }

        public DelegateCommand ContinueAction =>
            _continueAction ?? (_continueAction = new DelegateCommand(ExecuteContinueAction));

        async void ExecuteContinueAction()
        {
            var parameters = new NavigationParameters();
            parameters.Add(FlightSearchResultViewModel.SEARCH_FLIGHT_SELECTED, _ticket);
            await _navigationService.GoBackAsync(parameters);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var ticket = parameters.GetValue<FlightTicket>(FLIGHT_TICKET);
            if (ticket == null)
            {
                return;
            }
            _ticket = ticket;
            ShowNextStepButton = parameters.GetValue<bool>(FLIGHT_SHOW_NEXT);
            TicketPrice = ticket.Price;
            TicketPriceCoret = ticket.PriceCoret;

            if (ticket.FlightsDom.Count > 0)
            {
                var legs = ticket.FlightsDom;
                for (var i = 0; i < legs.Count; i++)
                {
                    legs[i].StdAir = Constants.AirportCodeToName(legs[i].Std);
                    legs[i].StaAir = Constants.AirportCodeToName(legs[i].Sta);
                    legs[i].IsLast = i == legs.Count - 1;
                    if (!legs[i].IsLast)
                    {
                        // The wait at the transit airport, from this leg's arrival to the next
                        // leg's departure; under an hour is a tight connection.
                        var wait = (long)(legs[i + 1].Etd - legs[i].Eta).TotalMinutes;
                        legs[i].DurasiTransitLabel = (string)new MinToReadableDuration().Convert(wait, typeof(string), null, CultureInfo.CurrentCulture);
                        legs[i].DurasiTransitColor = wait < 60 ? Color.Red : (Color)Application.Current.Resources["Accent"];
                    }
                }
                Flights = legs;
            }
            else
            {
                var legs = ticket.FlightsIntl;
                for (var i = 0; i < legs.Count; i++)
                {
                    legs[i].StdAir = Constants.AirportCodeToName(legs[i].Std);
                    legs[i].StaAir = Constants.AirportCodeToName(legs[i].Sta);
                    legs[i].IsLast = i == legs.Count - 1;
                }
                Flights = legs;
            }
        }
    }
}
