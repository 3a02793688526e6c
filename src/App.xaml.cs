/*
 * Sets up the Prism-based Xamarin.Forms application: it registers every navigable page with its
 * view model, then picks the first screen and configures app-wide services at startup. On launch,
 * OnInitialized checks connectivity first; with no internet it shows NoInternetPage and stops,
 * skipping all later setup. Otherwise it sets JSON defaults and the resource culture, navigates to
 * login or the dashboard depending on Constants.Me, and starts App Center analytics, crash
 * reporting and push. Push payloads with campaign keys are turned, after a short delay, into an
 * in-app message, a browser launch or a campaign dialog. Every route string passed to
 * NavigateAsync must match a name registered in RegisterTypes.
 */
using System;
using Xamarin.Forms;
using Prism;
using Prism.Ioc;
using TorvoNex.ViewModels;
using TorvoNex.ViewModels.Academy;
using TorvoNex.ViewModels.Associate;
using TorvoNex.ViewModels.Dashboard;
using TorvoNex.ViewModels.Deposite;
using TorvoNex.ViewModels.Ekit;
using TorvoNex.ViewModels.Flight;
using TorvoNex.ViewModels.Help;
using TorvoNex.ViewModels.Hotel;
using TorvoNex.ViewModels.PPOB;
using TorvoNex.ViewModels.Product;
using TorvoNex.ViewModels.SPPD;
using TorvoNex.ViewModels.SubAgent;
using TorvoNex.ViewModels.Tours;
using TorvoNex.ViewModels.Train;
using TorvoNex.Views;
using TorvoNex.Views.Academy;
using TorvoNex.Views.Ekit;
using TorvoNex.Views.Associate;
using TorvoNex.Views.Dashboard;
using TorvoNex.Views.Deposite;
using TorvoNex.Views.Flight;
using TorvoNex.Views.Help;
using TorvoNex.Views.Hotel;
using TorvoNex.Views.PPOB;
using TorvoNex.Views.Product;
using TorvoNex.Views.SPPD;
using TorvoNex.Views.SubAgent;
using TorvoNex.Views.Tours;

using Prism.Navigation;
using TorvoNex.Services;

using TorvoNex.Views.Travel;
using TorvoNex.ViewModels.Travel;
using TorvoNex.Resources;
using TorvoNex.Views.Train;
using Rg.Plugins.Popup.Extensions;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Push;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Prism.Unity;
using Prism.Plugin.Popups;

namespace TorvoNex
{
  // Learn more about making custom code visible in the Xamarin.Forms previewer
  // by visiting https://aka.ms/xamarinforms-previewer
  public partial class App : PrismApplication
  {
    /// <summary>
    /// Set to true at the very start of every launch, before the connectivity check, so it holds on
    /// the offline path too.
    /// </summary>
    public static bool TestimoniShareUsingTemp;

    /// <summary>
    /// Becomes true only once startup gets past the connectivity check; the offline path returns
    /// before this is assigned.
    /// </summary>
    public static bool SHOW_MODE { get; private set; }

    /// <summary>
    /// Guard for the push handler: the first notification sets it, and while it stays true every
    /// later notification returns at once.
    /// </summary>
    public bool ShouldNotificationCalled;

    /// <summary>
    /// Chains to the initializer constructor with null, so no platform-specific registrations are
    /// added.
    /// </summary>
    public App() : this(null)
    {
    }
    public static bool IsSppdAvailable { get; internal set; }

    public static bool HasSPPDEnable = false;
    public App(IPlatformInitializer initializer) : base(initializer) { }

    /// <summary>
    /// Runs as async void, so callers do not wait for it; navigation and App Center setup finish
    /// after the method has returned to Prism.
    /// </summary>
    protected async override void OnInitialized()
    {
      TestimoniShareUsingTemp = true;


      // Anything other than full internet access (none, local or constrained) takes the offline
      // branch.
      if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
      {

        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { });


        // InitializeComponent is called on both branches, but only once per launch, because the
        // offline branch returns before the second call.
        InitializeComponent();
        // Leaves the app on NoInternetPage; JSON settings, culture and App Center are never
        // configured on this path.
        await NavigationService.NavigateAsync("NoInternetPage");
        return;
      }

      InitializeComponent();

      SHOW_MODE = true;

      // Global Json.NET defaults for every serializer call that uses them: dates use a
      // minute-precision format, null members are neither written nor required, unknown JSON
      // members are skipped, and numbers with a fraction become decimal, so 0.1 arrives as exactly
      // 0.1 instead of a double approximation.
      JsonConvert.DefaultSettings = () => new JsonSerializerSettings
      {
        DateFormatString = "yyyy-MM-dd HH:mm",
        NullValueHandling = NullValueHandling.Ignore,
        MissingMemberHandling = MissingMemberHandling.Ignore,
        FloatParseHandling = FloatParseHandling.Decimal
      };

      // Makes the localized resource strings follow the culture reported by the multilingual
      // plugin.
      AppResource.Culture = CrossMultilingual.Current.CurrentCultureInfo as System.Globalization.CultureInfo;

      // A null Constants.Me means no user is loaded, so the login page is shown; otherwise the
      // dashboard. Both routes wrap the page in the NavigationPage registered below.
      await NavigationService.NavigateAsync(Constants.Me == null ? "NavigationPage/LoginPage" : "NavigationPage/DashboardTabbed");

      // The designer previewer skips all App Center work.
      if (!Xamarin.Forms.DesignMode.IsDesignModeEnabled)
      {
        // The push handler is attached only while App Center is not yet configured, so a second
        // OnInitialized in the same process does not add a second handler.
        if (!AppCenter.Configured)
        {

          Push.PushNotificationReceived += (sender, e) =>
          {
            if (ShouldNotificationCalled)
            {
              return;
            }
            ShouldNotificationCalled = true;
            // Writes the title of each page on the current main page's navigation stack to the
            // console.
            foreach (var p in Application.Current.MainPage.Navigation.NavigationStack)
            {

              System.Console.WriteLine(">> PAGES FROM APP: " + p.Title);
            };

            var message = "Push notification received:" +
                   $"\n\tNotification title: {e.Title}" +
                   $"\n\tMessage: {e.Message}";

            // Campaign handling needs custom data; a notification without it is only logged.
            if (e.CustomData != null)
            {
              message += "\n\tCustom data:\n";

              foreach (var key in e.CustomData.Keys)
              {

                message += $"\t\t{key} : {e.CustomData[key]}\n";
              }

              // The branches are checked in order, so a payload carrying both campaign_page and
              // campaign_url only triggers the page message.
              if (e.CustomData.ContainsKey("campaign_page"))
              {

                // Each branch waits two seconds and returns false from the timer callback, so the
                // action runs exactly once.
                Device.StartTimer(TimeSpan.FromSeconds(2), () =>
                {
                  // Broadcasts the campaign_page value under the "launching" message with the App
                  // as sender; subscribers must listen for that sender type and message name.
                  MessagingCenter.Send(this, "launching", e.CustomData["campaign_page"]);
                  return false;
                });


              }
              else if (e.CustomData.ContainsKey("campaign_url"))
              {

                Device.StartTimer(TimeSpan.FromSeconds(2), () =>
                {
                  // Opens the campaign URL in the system browser rather than inside the app.
                  Xamarin.Essentials.Browser.OpenAsync(e.CustomData["campaign_url"]);
                  return false;
                });

              }
              else if (e.CustomData.ContainsKey("campaign_msg_title") && e.CustomData.ContainsKey("campaign_msg_desc"))
              {

                // Both title and description must be present; a payload with only one of them does
                // nothing.
                Device.StartTimer(TimeSpan.FromSeconds(2), () =>
                {
                  NavigationParameters n = new NavigationParameters();

                  // Only the title and desc keys are checked above; the img key is passed on
                  // when the payload carries it.
                  n.Add(CampaignDialogViewModel.CAMPAIGN_TITLE, e.CustomData["campaign_msg_title"]);

                  n.Add(CampaignDialogViewModel.CAMPAIGN_DESC, e.CustomData["campaign_msg_desc"]);

                  if (e.CustomData.ContainsKey("campaign_msg_img"))
                    n.Add(CampaignDialogViewModel.CAMPAIGN_IMG, e.CustomData["campaign_msg_img"]);

                  // Shows the campaign dialog registered in RegisterTypes, passing the collected
                  // values as navigation parameters.
                  NavigationService.NavigateAsync("CampaignDialog", n);

                  return false;
                });
              }

            }


          };
        }
        // Starts App Center with Analytics, Crashes and Push on every non-design launch, including
        // when the handler above was not attached.
        AppCenter.Start("android={android-app-secret};" +
                  "ios={ios-app-secret};",
                  typeof(Analytics), typeof(Crashes), typeof(Push));



        // Each crash report carries a JSON attachment: the serialized Constants.Me when a user is
        // loaded, or the fixed guest text otherwise.
        Crashes.GetErrorAttachments = (report) =>
        {
          return new ErrorAttachmentLog[]
          {
            ErrorAttachmentLog.AttachmentWithBinary(System.Text.Encoding.UTF8.GetBytes((Constants.Me != null)?JsonConvert.SerializeObject(Constants.Me):("GUEST / without LOGIN")), "user_detail.json", "application/json")
          };
        };
        // Any failure while reading or reporting the install ID is swallowed so startup still
        // completes.
        try
        {
          var token = await AppCenter.GetInstallIdAsync();

          System.Console.WriteLine("FCM TOKEN: " + token);

          // Sends the install ID, prefixed with the device name, to App Center as a tracked error.
          Crashes.TrackError(new Exception( (string.Format("APN TOKEN: {0} = ",Xamarin.Essentials.DeviceInfo.Name)+token) ));
        }
        catch { }
      }
    }
    /// <summary>
    /// Prism calls this before OnInitialized, so every route used during startup and by the push
    /// handler is already registered when navigation begins.
    /// </summary>
    protected override void RegisterTypes(IContainerRegistry containerRegistry)
    {
      // Register any app-wide dependencies here along with their
      // instance or interface type for Dependency Service injection

      if (!Xamarin.Forms.DesignMode.IsDesignModeEnabled)
      {
        // Popup navigation is registered only outside the designer, so popup pages cannot be
        // opened through navigation in the previewer.
        containerRegistry.RegisterPopupNavigationService();

      }

      // Backs the "NavigationPage/..." routes used at startup.
      containerRegistry.RegisterForNavigation<NavigationPage>();
      // Registers a page with an explicit view model; the page type name becomes the route string.
      containerRegistry.RegisterForNavigation<DummyPopupPage, DummyPopupPageViewModel>();

      // Pages registered without a view model type rely on Prism's default view model lookup.
      containerRegistry.RegisterForNavigation<MainPage>();
      // Target of the offline branch in OnInitialized.
      containerRegistry.RegisterForNavigation<NoInternetPage>();
      containerRegistry.RegisterForNavigation<PhotoViewSlider, PhotoViewSliderViewModel>();
      containerRegistry.RegisterForNavigation<ContactUsPage, ContactUsPageViewModel>();
      containerRegistry.RegisterForNavigation<PhotoShowPage, PhotoShowPageViewModel>();
      containerRegistry.RegisterForNavigation<PhotoShowPageiOS, PhotoShowPageiOSViewModel>();

      containerRegistry.RegisterForNavigation<FlightSearchPage, FlightSearchPageViewModel>();
      containerRegistry.RegisterForNavigation<AirportSelectionPage, AirportSelectionPageViewModel>();
      containerRegistry.RegisterForNavigation<CalendarSelectorPage, CalendarSelectorPageViewModel>();

      containerRegistry.RegisterForNavigation<FlightSearchResult, FlightSearchResultViewModel>();
      // Entry route when no user is loaded.
      containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();

      // Entry route when Constants.Me is set.
      containerRegistry.RegisterForNavigation<DashboardTabbed, DashboardTabbedViewModel>();
      containerRegistry.RegisterForNavigation<TabHomePage, TabHomePageViewModel>();
      containerRegistry.RegisterForNavigation<ChatWithCSPage>();

      containerRegistry.RegisterForNavigation<LeaderProfilePage, LeaderProfilePageViewModel>();
      containerRegistry.RegisterForNavigation<LeaderListPage, LeaderListPageViewModel>();
      containerRegistry.RegisterForNavigation<BusinesseCardMakerPage>();

      // Travel stuffs
      containerRegistry.RegisterForNavigation<TravelMenuPage, TravelMenuPageViewModel>();
      containerRegistry.RegisterForNavigation<ClassSelectorPage, ClassSelectorPageViewModel>();

      // TRANSACTION STUFF
      containerRegistry.RegisterForNavigation<PulsaInquiryPage, PulsaInquiryPageViewModel>();
      containerRegistry.RegisterForNavigation<PurcaseConfirmationPage, PurcaseConfirmationPageViewModel>();
      containerRegistry.RegisterForNavigation<PurchaseHistoryPage, PurchaseHistoryPageViewModel>();

      // REPORT STUFF
      containerRegistry.RegisterForNavigation<FlightReportPage, FlightReportPageViewModel>();
      containerRegistry.RegisterForNavigation<FlightDetailReportPage, FlightDetailReportPageViewModel>();

      // PPOB
      containerRegistry.RegisterForNavigation<PPOBInquiryPage, PPOBInquiryPageViewModel>();
      containerRegistry.RegisterForNavigation<PPOBInquiryPop, PPOBInquiryPopViewModel>();
      containerRegistry.RegisterForNavigation<PPOBTransDetail, PPOBTransDetailViewModel>();
      containerRegistry.RegisterForNavigation<TransDetailPop, TransDetailPopViewModel>();

      // HOTEL STUFFS
      containerRegistry.RegisterForNavigation<HotelRoomSelectorPage, HotelRoomSelectorPageViewModel>();


      containerRegistry.RegisterForNavigation<HotelReportPage, HotelReportPageViewModel>();
      // TRAIN REPORT
      containerRegistry.RegisterForNavigation<TrainReportPage, TrainReportPageViewModel>();
      // Campaign
      containerRegistry.RegisterForNavigation<CampaignDialog, CampaignDialogViewModel>();

      // SUB Associate
      containerRegistry.RegisterForNavigation<SubAgentListPage, SubAgentListPageViewModel>();
      containerRegistry.RegisterForNavigation<SubAgentEditPage, SubAgentEditPageViewModel>();

      // PRODUCT
      containerRegistry.RegisterForNavigation<ProductCheckoutPage, ProductCheckoutPageViewModel>();
      containerRegistry.RegisterForNavigation<LocationSelectorPage, LocationSelectorPageViewModel>();
      containerRegistry.RegisterForNavigation<CourierSelectorPage, CourierSelectorPageViewModel>();

      containerRegistry.RegisterForNavigation<CartDetailPage, CartDetailPageViewModel>();
      containerRegistry.RegisterForNavigation<ProductReportPage, ProductReportPageViewModel>();
      containerRegistry.RegisterForNavigation<ProductReportDetailPage, ProductReportDetailPageViewModel>();
      containerRegistry.RegisterForNavigation<FlightTicketDetail, FlightTicketDetailViewModel>();
      containerRegistry.RegisterForNavigation<NewsMainPage, NewsMainPageViewModel>();

      containerRegistry.RegisterForNavigation<TabWellelixHomePage, TabWellelixHomePageViewModel>();
      containerRegistry.RegisterForNavigation<TopupDetailPage, TopupDetailPageViewModel>();

      containerRegistry.RegisterForNavigation<HotelReportDetailPage, HotelReportDetailPageViewModel>();
      containerRegistry.RegisterForNavigation<TrainTicketDetailPage, TrainTicketDetailPageViewModel>();
      containerRegistry.RegisterForNavigation<MyProductListPage, MyProductListPageViewModel>();

      containerRegistry.RegisterForNavigation<CBOToolsPage, CBOToolsPageViewModel>();
      containerRegistry.RegisterForNavigation<CBOAgendaPage, CBOAgendaPageViewModel>();
      containerRegistry.RegisterForNavigation<CBOMotivasiPage, CBOMotivasiPageViewModel>();

      containerRegistry.RegisterForNavigation<AcademyHomePage, AcademyHomePageViewModel>();

      containerRegistry.RegisterForNavigation<FlightSummaryPage, FlightSummaryPageViewModel>();
      containerRegistry.RegisterForNavigation<FlightContactFiller, FlightContactFillerViewModel>();
      containerRegistry.RegisterForNavigation<FlightTravelerFiller, FlightTravelerFillerViewModel>();

      containerRegistry.RegisterForNavigation<TrainSearchPage, TrainSearchPageViewModel>();
      containerRegistry.RegisterForNavigation<StationSelectionPage, StationSelectionPageViewModel>();
      containerRegistry.RegisterForNavigation<TrainSearchResult, TrainSearchResultViewModel>();
      containerRegistry.RegisterForNavigation<SeatSelectorPage, SeatSelectorPageViewModel>();
      containerRegistry.RegisterForNavigation<TrainTravelerFiller, TrainTravelerFillerViewModel>();
      containerRegistry.RegisterForNavigation<TrainSummaryPage, TrainSummaryPageViewModel>();

      containerRegistry.RegisterForNavigation<PPOBMainPage, PPOBMainPageViewModel>();

      containerRegistry.RegisterForNavigation<TabAssociatePage, TabAssociatePageViewModel>();
      containerRegistry.RegisterForNavigation<ProductListPage, ProductListPageViewModel>();

      containerRegistry.RegisterForNavigation<ProductDetailPage, ProductDetailPageViewModel>();
      containerRegistry.RegisterForNavigation<FlightsDetailPage, FlightsDetailPageViewModel>();

      containerRegistry.RegisterForNavigation<AssociatePointPage, AssociatePointPageViewModel>();
      containerRegistry.RegisterForNavigation<AssociateGenealogyPage, AssociateGenealogyPageViewModel>();
      containerRegistry.RegisterForNavigation<AssociateReferalPage, AssociateReferalPageViewModel>();
      containerRegistry.RegisterForNavigation<AssociateRewardPage, AssociateRewardPageViewModel>();
      // Registered without a view model type, like MainPage and ChatWithCSPage.
      containerRegistry.RegisterForNavigation<AssociateEtikPage>();
      containerRegistry.RegisterForNavigation<AssociateBonusPage, AssociateBonusPageViewModel>();
      containerRegistry.RegisterForNavigation<CBOAcademyPage, CBOAcademyPageViewModel>();
      containerRegistry.RegisterForNavigation<EkitPage, EkitPageViewModel>();

      containerRegistry.RegisterForNavigation<HotelSearchPage, HotelSearchPageViewModel>();
      containerRegistry.RegisterForNavigation<TabReportPage, TabReportPageViewModel>();

      containerRegistry.RegisterForNavigation<TabMainPage, TabMainPageViewModel>();
      containerRegistry.RegisterForNavigation<TabDepositPage, TabDepositPageViewModel>();
      containerRegistry.RegisterForNavigation<DepositeTopupPage, DepositeTopupPageViewModel>();
      containerRegistry.RegisterForNavigation<DepositeBukuSaldoPage, DepositeBukuSaldoPageViewModel>();
      containerRegistry.RegisterForNavigation<DepositeDataTopupPage, DepositeDataTopupPageViewModel>();

      containerRegistry.RegisterForNavigation<HotelSelectionPage, HotelSelectionPageViewModel>();
      containerRegistry.RegisterForNavigation<HotelSearchResultPage, HotelSearchResultPageViewModel>();
      containerRegistry.RegisterForNavigation<HotelDetailPage, HotelDetailPageViewModel>();

      containerRegistry.RegisterForNavigation<MySPPDPage, MySPPDPageViewModel>();
      // Any route string not listed in this method cannot be resolved by NavigateAsync.
      containerRegistry.RegisterForNavigation<RegisterPage, RegisterPageViewModel>();

      // MySDDP

      containerRegistry.RegisterForNavigation<SppdAirlinePage, SppdAirlinePageViewModel>();

      containerRegistry.RegisterForNavigation<TourMainPage, TourMainPageViewModel>();
      containerRegistry.RegisterForNavigation<TourDetailPage, TourDetailPageViewModel>();
      containerRegistry.RegisterForNavigation<TourIssuedPage, TourIssuedPageViewModel>();

    }
  }
}
