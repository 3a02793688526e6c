/*
 * Shows a push campaign's title, description and optional banner image, filled from navigation
 * parameters keyed by the three public constants. In the designer the constructor fills sample
 * values so the layout can be previewed. At run time the properties stay null until OnNavigatedTo
 * receives at least the title and description keys.
 */
using System;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace TorvoNex.ViewModels
{
    public class CampaignDialogViewModel : BindableBase, INavigatedAware
    {
        public static readonly string CAMPAIGN_TITLE = "push.campaign.title";
        public static readonly string CAMPAIGN_DESC = "push.campaign.desc";
        public static readonly string CAMPAIGN_IMG = "push.campaign.img";

        private string _campaignTitle;
        private string _campaignDescription;
        private Uri _campaignBanner;

        public string CampaignTitle
        {
            get => _campaignTitle;
            set => SetProperty(ref _campaignTitle, value);
        }
        public string CampaignDescription
        {
            get => _campaignDescription;
            set => SetProperty(ref _campaignDescription, value);
        }
        public Uri CampaignBanner
        {
            get => _campaignBanner;
            set => SetProperty(ref _campaignBanner, value);
        }

        public CampaignDialogViewModel(INavigationService navigationService)
        {
            // DesignMode.IsDesignModeEnabled is true only inside the XAML previewer, so these
            // sample values never reach the running app.
            if (DesignMode.IsDesignModeEnabled)
            {
                CampaignTitle = "Promo Ke Jepang bersama Nusantara Tour";
                CampaignDescription = "Lorem ipsum, atau ringkasnya lipsum, adalah teks standar yang ditempatkan untuk mendemostrasikan.";
                CampaignBanner = new Uri("https://cdn.pbrd.co/images/HGrcQDc.png");
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Title and description are required, the image is optional. If a required key is
            // missing, no field is updated and earlier values remain.
            if (parameters.ContainsKey(CAMPAIGN_TITLE) && parameters.ContainsKey(CAMPAIGN_DESC))
            {

                CampaignTitle = parameters.GetValue<string>(CAMPAIGN_TITLE);
                CampaignDescription = parameters.GetValue<string>(CAMPAIGN_DESC);
                // The image value must be an absolute URI string, because new Uri throws
                // UriFormatException for a relative or malformed string. If it throws, title and
                // description have already been updated.
                if (parameters.ContainsKey(CAMPAIGN_IMG))
                    CampaignBanner = new Uri(parameters.GetValue<string>(CAMPAIGN_IMG));
            }
        }
    }
}
