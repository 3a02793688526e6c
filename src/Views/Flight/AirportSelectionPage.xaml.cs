using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
    /// <summary>
    /// The airport list of the flight search form; AirportSelectionPageViewModel loads, filters and
    /// returns the airports.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirportSelectionPage : ContentPage
    {
        public AirportSelectionPage()
        {
            InitializeComponent();
        }
    }
}
