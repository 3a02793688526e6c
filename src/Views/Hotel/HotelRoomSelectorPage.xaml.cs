/*
 * Code-behind for a XAML-compiled Xamarin.Forms page; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorvoNex.Converters;


namespace TorvoNex.Views.Hotel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelRoomSelectorPage : ContentPage
    {

        public HotelRoomSelectorPage()
        {
            // Builds the XAML view tree; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
