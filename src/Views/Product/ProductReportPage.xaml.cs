/*
 * Page code-behind whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductReportPage
    {
        public ProductReportPage()
        {
            // Creates the controls declared in XAML before any use.
            InitializeComponent();
        }
    }
}
