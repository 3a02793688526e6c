/*
 * Xamarin.Forms page code-behind whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.SPPD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MySPPDPage : ContentPage
    {
		public MySPPDPage()
		{
            // Builds the XAML content; named elements are unset before this call.
            InitializeComponent();
		}
    }
}
