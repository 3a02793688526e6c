/*
 * Code-behind for a XAML page compiled at build time; its constructor only loads that markup.
 */
using Prism.Unity;
using TorvoNex.ViewModels;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlightsDetailPage
    {
        public FlightsDetailPage ()
        {
            InitializeComponent ();
        }
    }
}
