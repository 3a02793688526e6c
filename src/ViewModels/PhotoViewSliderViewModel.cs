/*
 * Shows a list of special offers one image at a time, starting at the offer that was picked on the
 * previous page. OnNavigatedTo copies the passed list into Offers and sets Title, BannerPos and
 * CurrentImage from the navigation parameters. The PhotoNav command then moves BannerPos back or
 * forward and keeps CurrentImage in step with it. ShareClicked downloads the image at BannerPos to
 * a local file and hands that file to the platform share.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.Dashboard;
using TorvoNex.Services;
using Xamarin.Forms;

namespace TorvoNex.ViewModels
{
    public class PhotoViewSliderViewModel : BindableBase, INavigatedAware
    {

        /// <summary>
        /// PARAMETERS TO RECEIVE
        /// </summary>
        public static readonly string BANNER_ALL = "special.offer.key";
        public static readonly string BANNER_ALL_STRING = "special.offer.key";
        public static readonly string APP_TITLE = "special.offer.title";
        public static readonly string BANNER_CLICKED = "special.offer.click";

        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        private String _currentImage;

        public String CurrentImage
        {
            get { return _currentImage; }
            set { SetProperty(ref _currentImage, value); }
        }

        private Int32 _bannerPos;
        /// <summary>
        /// Index into Offers of the image on screen. PhotoNav keeps it between 0 and Offers.Count -
        /// 1 and updates CurrentImage each time it actually moves.
        /// </summary>
        public Int32 BannerPos
        {
            get { return _bannerPos; }
            set { SetProperty(ref _bannerPos, value); }
        }

        private String _title;
        public String Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private ObservableCollection<SpecialOffer> _offers;
        public ObservableCollection<SpecialOffer> Offers
        {
            get { return _offers; }
            set { SetProperty(ref _offers, value); }
        }

        public PhotoViewSliderViewModel(INavigationService navigationService , IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            Title = "...";
        }

        private DelegateCommand<String> _photoNav;
        public DelegateCommand<String> PhotoNav =>
            _photoNav ?? (_photoNav = new DelegateCommand<String>(OnPhotoNavExecuted));

        /// <summary>
        /// The argument "1" steps back, and any other value, null included, steps forward. At
        /// either end the position is re-set to that end and CurrentImage stays as it is. For
        /// example, with 3 offers at position 2, a forward step sets BannerPos to 2 again. Offers
        /// must already hold the list that OnNavigatedTo sets.
        /// </summary>
        void OnPhotoNavExecuted(String type)
        {
            
            if ("1".Equals(type))
            {
                if (BannerPos > 0)
                {
                    BannerPos--;
                    CurrentImage = Offers[BannerPos].ImageUri;
                }
                else
                {
                    BannerPos = 0;
                }
            }
            else
            {
                if(BannerPos < Offers.Count - 1)
                {
                    BannerPos++;
                    CurrentImage = Offers[BannerPos].ImageUri;
                }
                else
                {
                    BannerPos = Offers.Count - 1;
                }   
            }
        }

        private DelegateCommand _shareClicked;
        public DelegateCommand ShareClicked =>
            _shareClicked ?? (_shareClicked = new DelegateCommand(OnShareClickedExecuted));

        async void OnShareClickedExecuted()
        {
            // Shares whichever offer BannerPos points at now.
            var offer = Offers[BannerPos];
            // The file name comes from the string hash of ImageUri, so one URI gets the same name
            // each time within a single run of the app.
            var fileName = string.Format("sap_image_{0}.jpg", offer.ImageUri.GetHashCode());
            DependencyService.Get<IMessage>().Show("Please wait...");
            var savedPath = await DependencyService.Get<ILocalFileProvider>().SaveFileToDisk(offer.ImageUri, fileName);
            DependencyService.Get<IMessage>().Hide();
            
            // Returning false makes the timer fire only once. Sharing starts half a second after
            // the wait message is hidden, using the saved path and an empty second argument.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () => {
                DependencyService.Get<ILocalFileProvider>().ShareImage(savedPath, "");
                return false;
            });

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing key yields the type's default: a null list, and index 0 for the clicked
            // banner.
            var bannerAll = parameters.GetValue<List<SpecialOffer>>(BANNER_ALL);
            Int32 bannerClicked = parameters.GetValue<Int32>(BANNER_CLICKED);

            string titleApp = parameters.GetValue<string>(APP_TITLE);
            if(titleApp != null)
            {
                this.Title = titleApp;
            }
            else
            {
                this.Title = "Detail";
            }

            // With no list, Offers, CurrentImage and BannerPos keep their earlier values. With a
            // list, bannerClicked must be a valid index into it. The image and the position are
            // both taken from that same index.
            if (bannerAll != null)
            {
                Offers = new ObservableCollection<SpecialOffer>(bannerAll);
                CurrentImage = bannerAll[bannerClicked].ImageUri;

                this.BannerPos = bannerClicked;
            }

       }
   }
}
