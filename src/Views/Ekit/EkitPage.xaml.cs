/*
 * Code-behind that only builds the page declared in its XAML.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Ekit
{
    public partial class EkitPage : ContentPage
    {
        public EkitPage()
        {
            InitializeComponent();
        }
    }
}
