/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;


using Xamarin.Forms.Xaml;


namespace TorvoNex.Views.Tours {
    [XamlCompilation(XamlCompilationOptions.Compile)]


    public partial class TourDetailPage : ContentPage {


        public TourDetailPage() {


            // Builds the XAML-defined controls, so it must run before named elements are used.
            InitializeComponent();


        }


    }


}
