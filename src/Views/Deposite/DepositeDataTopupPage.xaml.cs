/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Deposite {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DepositeDataTopupPage : ContentPage {
        public DepositeDataTopupPage() {
            // Builds the controls declared in the XAML; named elements are null before this runs.
            InitializeComponent();
        }
    }
}
