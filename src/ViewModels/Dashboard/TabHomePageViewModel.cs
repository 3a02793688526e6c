/*
 * Backs the home page. It fetches the banner list once, as soon as it is constructed, and keeps
 * the current user, the banner position and the achievement images as bindable values. Commands
 * are built on first read and cached, so every binding gets the same instance. Banner taps and
 * achievement taps both open the PhotoViewSlider page with a full image list, the index to start
 * at and a title. The menu commands each navigate to a fixed page by name. The balance refresh
 * goes through TabDepositPageViewModel and then stops the page's rotate animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Login;
using TorvoNex.Models.Dashboard;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using TorvoNex.Views.Dashboard;

namespace TorvoNex.ViewModels.Dashboard
{
    /// <summary>
    /// The home page: banners from the server, the user's balance and the menu tiles.
    /// </summary>
    public class TabHomePageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Starts as an empty list rather than null, so the view and the slider page have a list to
        /// use before the banners arrive or when loading fails.
        /// </summary>
        private List<SpecialOffer> _specialOffers = new List<SpecialOffer>();
        /// <summary>
        /// Index of the banner handed to the slider as the one to open first; it changes only
        /// through its setter.
        /// </summary>
        private int _bannerPos;

        public TabHomePageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // LoadBanners is async void, so the constructor returns at its first await and the
            // list arrives later through SpecialOffers' change notification.
            LoadBanners();
        }

        /// <summary>
        /// Reads Constants.Me on every get and raises no change of its own. After a balance refresh
        /// the view sees the new value only because OnRefreshDeposite raises the change by name.
        /// </summary>
        public User CurrentUser => Constants.Me;

        public List<SpecialOffer> SpecialOffers
        {
            get => _specialOffers;
            set => SetProperty(ref _specialOffers, value);
        }

        public int BannerPos
        {
            get => _bannerPos;
            set => SetProperty(ref _bannerPos, value);
        }

        public List<string> Achievement => DummyData.Achievements;

        async void LoadBanners()
        {
            try
            {
                // A new Refit client is built on each call, with Newtonsoft JSON as its
                // serializer.
                var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
                // Replaces the whole list, so SetProperty raises one change and the view rebinds.
                SpecialOffers = (await api.GetAllBanner("1")).Details;
            }
            catch (Exception e) when (e is ApiException || e is HttpRequestException || e is WebException)
            {
                // Failures of these three kinds are only reported. SpecialOffers keeps its
                // previous list, which is the empty one on the first load.
                e.SendErrReport();
            }
        }

        private DelegateCommand _refreshDepositeAction;
        public DelegateCommand RefreshDepositeAction =>
            _refreshDepositeAction ?? (_refreshDepositeAction = new DelegateCommand(OnRefreshDeposite));

        async void OnRefreshDeposite()
        {
            // RaisePropertyChanged runs only when RefreshDeposit returns true, so a failed refresh
            // leaves the shown balance as it was.
            if (await TabDepositPageViewModel.RefreshDeposit(_dialogService))
                RaisePropertyChanged(nameof(CurrentUser));
            // Runs whether or not the refresh succeeded, so the refresh icon's rotation stops in
            // both cases.
            TabHomePage.IsRotateAnimationRunning = false;
        }

        private DelegateCommand _bannerClicked;
        public DelegateCommand BannerClicked =>
            _bannerClicked ?? (_bannerClicked = new DelegateCommand(OnBannerClicked));

        async void OnBannerClicked()
        {
            // The slider receives the whole banner list and BannerPos, so it opens at that
            // position rather than at the first banner.
            await _navigationService.NavigateAsync("PhotoViewSlider", new NavigationParameters
            {
                { PhotoViewSliderViewModel.BANNER_ALL, SpecialOffers },
                { PhotoViewSliderViewModel.BANNER_CLICKED, BannerPos },
                { PhotoViewSliderViewModel.APP_TITLE, "Penawaran Spesial" },
            });
        }

        private DelegateCommand<object> _achmntClick;
        public DelegateCommand<object> AchmntClick =>
            _achmntClick ?? (_achmntClick = new DelegateCommand<object>(OnAchmntClick));

        /// <summary>
        /// The command parameter is cast to string, so it has to be a string, one of the
        /// Achievement URIs.
        /// </summary>
        async void OnAchmntClick(object achievement)
        {
            // Each achievement URI is wrapped in a SpecialOffer with only ImageUri set, so the
            // same slider page can show them. IndexOf finds the first matching URI: with URIs A,
            // B, C and B tapped, the slider opens at 1, and a URI not in the list gives -1.
            await _navigationService.NavigateAsync("PhotoViewSlider", new NavigationParameters
            {
                { PhotoViewSliderViewModel.BANNER_ALL, Achievement.Select(x => new SpecialOffer { ImageUri = x }).ToList() },
                { PhotoViewSliderViewModel.BANNER_CLICKED, Achievement.IndexOf((string)achievement) },
                { PhotoViewSliderViewModel.APP_TITLE, "Achievement" },
            });
        }

        /// <summary>
        /// Shared by the menu commands below; it awaits plain navigation by page name with no
        /// parameters.
        /// </summary>
        async void Open(string name)
        {
            await _navigationService.NavigateAsync(name);
        }

        private DelegateCommand _ekitClicked;
        public DelegateCommand EkitClicked => _ekitClicked ?? (_ekitClicked = new DelegateCommand(OnEkitClicked));
        void OnEkitClicked() => Open("EkitPage");

        private DelegateCommand _acadClicked;
        public DelegateCommand AcadClicked => _acadClicked ?? (_acadClicked = new DelegateCommand(OnAcadClicked));
        void OnAcadClicked() => Open("AcademyHomePage");

        private DelegateCommand _productClicked;
        public DelegateCommand ProductClicked => _productClicked ?? (_productClicked = new DelegateCommand(OnProductClicked));
        void OnProductClicked() => Open("ProductListPage");

        private DelegateCommand _travelMenuClick;
        public DelegateCommand TravelMenuClick => _travelMenuClick ?? (_travelMenuClick = new DelegateCommand(OnTravelMenuClick));
        void OnTravelMenuClick() => Open("TravelMenuPage");

        private DelegateCommand _contactUsClicked;
        public DelegateCommand ContactUsClicked => _contactUsClicked ?? (_contactUsClicked = new DelegateCommand(OnContactUsClicked));
        void OnContactUsClicked() => Open("ContactUsPage");

        private DelegateCommand _comingSoon;
        public DelegateCommand ComingSoon =>
            _comingSoon ?? (_comingSoon = new DelegateCommand(OnComingSoon));

        async void OnComingSoon()
        {
            // Shows a fixed alert and navigates nowhere.
            await _dialogService.DisplayAlertAsync("Segera Hadir", "Layanan ini akan segera hadir", "OK");
        }
    }
}
