/*
 * Shows one tour that arrives through navigation and offers three actions on it. Share saves each
 * of the tour's photos to a local file, one after another, then passes all the saved paths and a
 * caption with the name and price to the share service. PDF opens the tour's first PDF link on the
 * device. Buy forwards the same TourDetail object to TourIssuedPage. Every command reads Tour, so
 * each depends on OnNavigatedTo having set it from TOUR_KEY first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Converters;
using TorvoNex.Models.Tours;
using TorvoNex.Services;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Tours
{
    /// <summary>
    /// One tour: share its photos, open its PDF, or buy it.
    /// </summary>
    public class TourDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// PARAMETERS TO RECEIVE: the TourDetail shown.
        /// </summary>
        public static readonly string TOUR_KEY = "tour.detail.key";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        public TourDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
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

        private DelegateCommand _shareClicked;
        /// <summary>
        /// The command is created on first read and then reused, so the view always binds the same
        /// instance.
        /// </summary>
        public DelegateCommand ShareClicked =>
            _shareClicked ?? (_shareClicked = new DelegateCommand(OnShareClickedExecuted));

        /// <summary>
        /// Saves every photo of the tour and shares them at once with the tour's name and price.
        /// </summary>
        async void OnShareClickedExecuted()
        {
            // The wait message stays up through the whole download loop. Each save is awaited
            // before the next starts, so files keeps the photos' order.
            DependencyService.Get<IMessage>().Show("Please wait...");
            var files = new List<string>();
            foreach (var img in Tour.ImgFiles)
            {
                // The name comes from the hash of the photo's path, so the same path gives the
                // same file name within one run.
                var fileName = string.Format("sap_image_{0}.jpg", img.FilePath.GetHashCode());
                files.Add(await DependencyService.Get<ILocalFileProvider>().SaveFileToDisk(img.FilePath, fileName));
            }
            DependencyService.Get<IMessage>().Hide();

            var message = $"{Tour.Name} IDR {RupiahFormatConverter.Format(Tour.Price)}/pax";
            // Sharing is posted on a half-second timer, and the callback returns false so the
            // timer fires only once.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () => {
                DependencyService.Get<ILocalFileProvider>().ShareImageMulti(files, message);
                return false;
            });
        }

        private DelegateCommand _buyClicked;
        public DelegateCommand BuyClicked =>
            _buyClicked ?? (_buyClicked = new DelegateCommand(OnBuyClickedExecuted));

        async void OnBuyClickedExecuted()
        {
            var param = new NavigationParameters
            {
                { TourIssuedPageViewModel.TOUR_KEY, Tour }
            };
            await _navigationService.NavigateAsync("TourIssuedPage", param);
        }

        private DelegateCommand _pdfClicked;
        public DelegateCommand PdfClicked =>
            _pdfClicked ?? (_pdfClicked = new DelegateCommand(OnPdfClickedExecuted));

        void OnPdfClickedExecuted()
        {
            // Only the first PDF is opened. A null or empty PdfFiles does nothing.
            var pdf = Tour.PdfFiles?.FirstOrDefault();
            if (pdf != null)
            {
                Device.OpenUri(new Uri(pdf.FilePath));
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without the key, Tour keeps its previous value, which is null on a fresh page.
            if (parameters.ContainsKey(TOUR_KEY))
            {
                Tour = parameters.GetValue<TourDetail>(TOUR_KEY);
            }
        }
    }
}
