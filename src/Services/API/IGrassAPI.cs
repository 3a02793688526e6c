/*
 * Declares the backend HTTP client as a Refit interface. Each method's attribute gives the verb
 * and relative path, and Refit builds the request and maps the JSON reply to the return type. Most
 * calls pass an authorization string as the Authorization header, plus a CancellationToken.
 * GetToken, RegisterFreeUser, the airport, hotel city and region lookups and the /exec queries
 * send no such header. Methods returning HttpResponseMessage hand back the raw response, while
 * typed returns are deserialized by Refit. Request bodies are typed forms, string dictionaries or
 * arbitrary objects, all sent as JSON.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using TorvoNex.Models.Academy;
using TorvoNex.Models.APIModels.Deposite;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Models.APIModels.Login;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Models.APIModels.SubAgent;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Models.APIModels.Product;
using TorvoNex.Models.SPPD;
using TorvoNex.Models.Dashboard;
using TorvoNex.Models.Flight;
using TorvoNex.Models.Products;
using TorvoNex.Models.Tours;

namespace TorvoNex.Services.API
{

    /// <summary>
    /// Refit applies this Content-Type header to every method of the interface, alongside any
    /// per-call Authorization argument.
    /// </summary>
    [Headers("Content-Type: application/json")]
    public interface IGrassAPI
    {
        /// <summary>
        /// Like Login, CheckDeposite, the airport lists and GetAllBanner, this call has no
        /// CancellationToken parameter, so a caller cannot cancel it through Refit once it is sent.
        /// </summary>
        [Get("/get_token")]
        Task<LoginModel> GetToken();

        /// <summary>
        /// Login sends the UserLogin body together with a caller-supplied Authorization value, and
        /// it deserializes into the same LoginModel as GetToken.
        /// </summary>
        [Post("/get_access")]
        Task<LoginModel> Login([Body] UserLogin user, [Header("Authorization")] string authorization);

        //SubAgent
        [Post("/users/subagent")]
        Task<SubAgentListModel> GetSubAgentList([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Registration, configuration and device reset all deserialize into SubAgentNewModel, so a
        /// caller reads the same response shape for each.
        /// </summary>
        [Post("/users/subagent/registration")]
        Task<SubAgentNewModel> RegisterSubAgent([Body] SubAgentObj data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/users/subagent/configuration")]
        Task<SubAgentNewModel> SubAgentConfig([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/users/reset_device")]
        Task<SubAgentNewModel> SubAgentResetDevice([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        #region Deposite
        [Post("/deposits/balance")]
        Task<UserDepositeModel> CheckDeposite([Body] object data, [Header("Authorization")] string authorization);

        [Post("/deposits/histories")]
        Task<DepositHistoryModel> GetBukuSaldo([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/deposits/ticket/histories")]
        Task<TopupHistoryModel> GetTopupTicketHistory([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Topup request and cancel take untyped object bodies, so an anonymous object's property
        /// names become the JSON keys that are sent.
        /// </summary>
        [Post("/deposits/ticket")]
        Task<TopupModel> TopupDepositeRequest([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/deposits/ticket/cancel")]
        Task<CancelDepositModel> TopupDepositeCancel([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/deposits/bank_lists")]
        Task<BankListModel> GetBankList([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);
        #endregion

        [Post("/supports/news")]
        Task<NewsDataModel> GetLatestNews([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);


        #region Flight
        /// <summary>
        /// The domestic and international airport lists are fetched by GET with no body and
        /// deserialize straight into a List of Airport.
        /// </summary>
        [Get("/airports/domestic")]
        Task<List<Airport>> GetDomesticAirport();

        [Get("/airports/international")]
        Task<List<Airport>> GetIntlAirport();

        /// <summary>
        /// GetScheduleDomestic and GetScheduleIntl hit the same path and differ only in body type,
        /// SearchDomestic or SearchIntl. Both return the raw HttpResponseMessage, so Refit neither
        /// deserializes it nor throws ApiException on a non-success status. The caller must check
        /// the status and parse the content itself.
        /// </summary>
        [Post("/airlines/get_schedule")]
        Task<HttpResponseMessage> GetScheduleDomestic([Body] SearchDomestic form, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/airlines/get_schedule")]
        Task<HttpResponseMessage> GetScheduleIntl([Body] SearchIntl form, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the schedule search, GetScheduleClass returns a typed ScheduleDomesticModel, so
        /// Refit throws ApiException on an error status.
        /// </summary>
        [Post("/airlines/get_schedule_class")]
        Task<ScheduleDomesticModel> GetScheduleClass([Body] ScheduleClass form, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Like the schedule search, the fare lookup shares one path between a domestic and an
        /// international body type, and both map to FareUpdated.
        /// </summary>
        [Post("/airlines/get_fare")]
        Task<FareUpdated> GetFares([Body] SearchDomestic form, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/airlines/get_fare")]
        Task<FareUpdated> GetFaresIntl([Body] SearchIntl form, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/airlines/reports")]
        Task<FlightReportModel> GetFlightReport([Body] ReportQuery inquiry, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// A Dictionary body serializes as a flat JSON object keyed by the dictionary keys, so the
        /// caller must spell each field name exactly as it should appear in the request.
        /// </summary>
        [Post("/airlines/reports/detail")]
        Task<FlightReportDetailModel> GetFlightReportDetail([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Booking and booking-with-issue return raw responses, while cancelling or issuing an
        /// existing booking both map to FlightCancelBooking.
        /// </summary>
        [Post("/airlines/booking")]
        Task<HttpResponseMessage> FlightBooking([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/airlines/booking_issued")]
        Task<HttpResponseMessage> FlightBookingIssued([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/airlines/cancel_booking")]
        Task<FlightCancelBooking> FlightCancelBooking([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/airlines/issued")]
        Task<FlightCancelBooking> FlightIssued([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        #endregion
        #region PPOB
        /// <summary>
        /// The operator list and the PPOB service list are POSTs with no body that carry only the
        /// Authorization header.
        /// </summary>
        [Post("/pulsa/operators")]
        Task<PulsaOperatorModel> GetPulsaOperator([Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/pulsa/nominal")]
        Task<PulsaNominalModel> GetPulsaNominal([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/pulsa/inquery")]
        Task<PulsaInquiryModel> GetPulsaInquiry([Body] PulsaInquiry inquiry, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/pulsa/transaction")]
        Task<PulsaBuyModel> PulsaTransaction([Body] PulsaBuy inquiry, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/pulsa/reports")]
        Task<PulsaReportModel> GetPulsaReport([Body] ReportQuery inquiry, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/ppob/services")]
        Task<PPOBModel> GetPPOBServices([Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/ppob/services/products")]
        Task<PPOBModel> GetPPOBProducts([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the typed pulsa inquiry, the PPOB inquiry returns the raw response, so status
        /// checks and parsing fall to the caller.
        /// </summary>
        [Post("/ppob/inquery")]
        Task<HttpResponseMessage> PPOBInquiry([Body] PPOBInquiryQuery inquiry, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/ppob/transaction")]
        Task<PPOBTransactionModel> PPOBTrans([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Pulsa and PPOB reports share the ReportQuery body and the PulsaReportModel result.
        /// </summary>
        [Post("/ppob/reports")]
        Task<PulsaReportModel> GetPPOBReport([Body] ReportQuery inquiry, [Header("Authorization")] string authorization, CancellationToken cancellationToken);
        #endregion

        [Post("/sppd/request")]
        Task<SPPDModel.DinasRequstModel> GetSppdRequest([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);
        
        /// <summary>
        /// Registration sends no Authorization header and reuses the SPPD result type
        /// DinasRequstModel.
        /// </summary>
        [Post("/registration/send")]
        Task<SPPDModel.DinasRequstModel> RegisterFreeUser([Body] object data, CancellationToken cancellationToken);

        #region Hotel
        /// <summary>
        /// The hotel city lists are GETs without Authorization, but unlike the airport lists they
        /// accept a CancellationToken.
        /// </summary>
        [Get("/hotels/cities")]
        Task<List<HotelCity>> GetHotelCity(CancellationToken cancellationToken);

        [Get("/hotels/cities/international")]
        Task<List<HotelCity>> GetHotelIntlCity(CancellationToken cancellationToken);

        /// <summary>
        /// The four hotel search calls post the same HotelSearchQuery type to different paths and
        /// all return raw responses, so the caller picks the variant and parses the content itself.
        /// </summary>
        [Post("/hotels/search_hotel")]
        Task<HttpResponseMessage> HotelSearch([Body] HotelSearchQuery data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/hotels/search_hotel_next")]
        Task<HttpResponseMessage> HotelSearchNext([Body] HotelSearchQuery data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/hotels/search_hotel_keyword")]
        Task<HttpResponseMessage> HotelSearchKW([Body] HotelSearchQuery data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/hotels/search_hotel_sort")]
        Task<HttpResponseMessage> HotelSearchSort([Body] HotelSearchQuery data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/hotels/detail")]
        Task<HotelDetailModel> HotelDetail([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Hotel booking posts a string dictionary and returns the raw response, just as the flight
        /// booking does.
        /// </summary>
        [Post("/hotels/booking_issued")]
        Task<HttpResponseMessage> HotelBooking([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/hotels/reports")]
        Task<HotelReportModel> GetHotelReport([Body] ReportQuery inquiry, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/hotels/reports/detail")]
        Task<HotelTransDetailModel> GetHotelReportDetail([Body] object inquiry, [Header("Authorization")] string authorization, CancellationToken cancellationToken);
        #endregion

        #region TRAIN
        /// <summary>
        /// Schedule search and seat lookup send the same TrainScheduleQuery type to different paths
        /// and map to different models.
        /// </summary>
        [Post("/trains/get_schedule")]
        Task<TrainScheduleModel> TrainSearchSchedule([Body] TrainScheduleQuery data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/trains/get_seat")]
        Task<TrainSeatModel> TrainGetSeats([Body] TrainScheduleQuery data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/trains/reports")]
        Task<TrainReportModel> GetTrainReport([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/trains/reports/detail")]
        Task<TrainReportDetailModel> GetTrainReportDetail([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Train booking posts a string dictionary and, unlike the hotel booking, gets a typed
        /// TrainIssuedModel back.
        /// </summary>
        [Post("/trains/booking_issued")]
        Task<TrainIssuedModel> TrainBookingIssued([Body] Dictionary<string, string> data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);
        #endregion

        #region Academi
        /// <summary>
        /// All five Academy calls GET the same /exec path. Refit turns each AliasAs parameter into
        /// a query string entry, such as testi_id=value, so only the query key tells the requests
        /// apart, and GetAllProducts sends none.
        /// </summary>
        [Get("/exec")]
        Task<CboProductModel> GetAllProducts(CancellationToken cancellationToken);

        [Get("/exec")]
        Task<ProductTestimoniModel> GetProductTestimoni([AliasAs("testi_id")]string testi_id,CancellationToken cancellationToken);

        [Get("/exec")]
        Task<CBOContentModel> GetCBOContents([AliasAs("cbo_content")] string cboContent, CancellationToken cancellationToken);

        [Get("/exec")]
        Task<SpecialOfferModel> GetAllBanner([AliasAs("banner")] string banner);

        [Get("/exec")]
        Task<CBOToolModel> GetAllCBOTools([AliasAs("cbo_tools")] string cboTools, CancellationToken cancellationToken);
        #endregion

        #region Tours
        /// <summary>
        /// Tours are fetched by GET with only the Authorization header and a cancellation token.
        /// </summary>
        [Get("/tours")]
        Task<TourModelSearching> GetTours([Header("Authorization")] string authorization, CancellationToken cancellationToken);
        #endregion

        #region Product
        [Post("/carts")]
        Task<AddToCartModel> ProductAddToCart([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Reading the cart GETs /carts with clientId sent as the client_id query parameter, while
        /// adding to it POSTs an object body to the same path.
        /// </summary>
        [Get("/carts")]
        Task<ProductCartModel> GetProductCarts([AliasAs("client_id")]string clientId, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Get("/products")]
        Task<ProductListModel> GetProducts([Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/products/show")]
        Task<GetProductDetail> GetProductDetail([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// Placing an order returns ProductReportDetailModel, the same type as the order detail
        /// report, so one model covers both replies.
        /// </summary>
        [Post("/orders")]
        Task<ProductReportDetailModel> OrderProduct([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/orders/reports")]
        Task<ProductReportModel> GetProductReport([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        [Post("/orders/reports/detail")]
        Task<ProductReportDetailModel> GetProductReportDetail([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);

        /// <summary>
        /// GetCities takes a province_id query value and GetSubdistrict takes a city_id one, and
        /// these region lookups carry no Authorization header.
        /// </summary>
        [Get("/registration/provinces")]
        Task<List<LocationSelectorModel>> GetProvince(CancellationToken cancellationToken);

        [Get("/registration/cities")]
        Task<List<LocationSelectorModel>> GetCities([AliasAs("province_id")] string prov_id, CancellationToken cancellationToken);

        [Get("/registration/subdistricts")]
        Task<List<LocationSelectorModel>> GetSubdistrict([AliasAs("city_id")]string city_id, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the region lookups beside it, the courier cost call sends the Authorization
        /// argument.
        /// </summary>
        [Post("/registration/cost")]
        Task<CourierListModel> GetCourier([Body] object data, [Header("Authorization")] string authorization, CancellationToken cancellationToken);
        #endregion
    }
}
