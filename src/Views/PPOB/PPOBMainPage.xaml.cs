/*
 * Code-behind that only builds the page from its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.PPOB
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PPOBMainPage : ContentPage
    {
        public PPOBMainPage()
        {
            InitializeComponent();
        }
    }
}
