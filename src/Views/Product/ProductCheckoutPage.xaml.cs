/*
 * Code-behind for a Xamarin.Forms page whose content is built from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductCheckoutPage : ContentPage
    {
        public ProductCheckoutPage()
        {
            // Builds the content declared in XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
