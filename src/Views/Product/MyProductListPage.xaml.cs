using AiForms.Layouts;
using Prism.Services;
using TorvoNex.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace TorvoNex.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProductListPage : ContentPage
    {
        private double bottomPos;
        public MyProductListPage()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which assigns TitleView; MainDisplayInfo.Width is
            // in physical pixels, so it is divided by Density.
            TitleView.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        }
    }
}
