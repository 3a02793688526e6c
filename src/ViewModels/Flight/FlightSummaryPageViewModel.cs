using Prism.Mvvm;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// View model of the booking summary ("FlightSummaryPage").
    /// </summary>
    public class FlightSummaryPageViewModel : BindableBase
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
    }
}
