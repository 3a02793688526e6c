/*
 * Code-behind that only builds the page from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Tours {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TourMainPage : ContentPage {
        public TourMainPage() {
            InitializeComponent();
        }
    }
}
