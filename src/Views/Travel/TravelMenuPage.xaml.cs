/*
 * Code-behind that only builds the page from its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelMenuPage : ContentPage
    {
        public TravelMenuPage()
        {
            InitializeComponent();
        }
    }
}
