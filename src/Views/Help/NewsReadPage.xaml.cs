/*
 * Displays a news item, with its HTML body in the web view webz and its title in the label Judul.
 * The parameterless constructor loads fixed sample HTML at a fixed 500x1000 size request. The
 * other constructor sizes the view to the main display and shows the HTML and title of the given
 * content.
 */
using CarouselView.FormsPlugin.Abstractions;
using TorvoNex.ViewModels.Dashboard;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsReadPage : ContentPage
    {
        public NewsReadPage()
        {
            InitializeComponent();
            this.webz.WidthRequest = 500;
            this.webz.HeightRequest = 1000;
            string sample = @"<div>Dear Member SAP,</div>
<div>&nbsp;</div>
<div>&nbsp;</div>
<div>Salam Mitra Wisata</div>
<div>&nbsp;</div>
<div>Kami Informasikan Kini anda dapat terbang dari/ke Surabaya ke Waingapu, Ende, Atambua, Larantuka, Maumere, Ruteng, Lewoleba (via Kupang) dengan TransNusa dan Citilink. Dapatkan diskon 10% untuk TransNusa dan Gratis Bagasi 20 kg.</div>
<div>&nbsp;</div>
<div>Demikian informasi yang dapat kami sampaikan , terimakasih.</div>
<div>&nbsp;</div>
<div>Salam,</div>
<div>&nbsp;</div>
<div>&nbsp;</div>
<div>Mitra Wisata</div>";
            this.webz.Source = new HtmlWebViewSource() { Html = sample };
            // Layout has not run during construction, so Width and Height still hold their default
            // of -1 and the title ends with "-1x-1".
            this.Judul.Text = $"PENTING !!! Perubahan Password Berkala {base.Width}x{base.Height}";
        }

        public NewsReadPage(Models.Dashboard.NewsContent content)
        {
            InitializeComponent();
            // MainDisplayInfo reports physical pixels, while WidthRequest takes device-independent
            // units, so the size is divided by the density.
            this.webz.WidthRequest = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
            // For example, a height of 2400 pixels at density 3 gives a request of 800 units.
            this.webz.HeightRequest = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Height / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
            // The content argument must not be null, since its members are read here without a
            // check.
            this.webz.Source = new HtmlWebViewSource() { Html = content.Content };
            this.Judul.Text = content.Title;
        }
    }
}
