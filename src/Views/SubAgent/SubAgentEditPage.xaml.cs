/*
 * Code-behind for a compiled-XAML Xamarin.Forms page; construction loads the markup, then calls
 * PlacementPicker.
 */
using TorvoNex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.SubAgent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubAgentEditPage : ContentPage
    {
        public SubAgentEditPage()
        {
            InitializeComponent();
            // Called after InitializeComponent, so controls declared in the XAML already exist.
            PlacementPicker();
        }

        void PlacementPicker()
        {
        }
    }
}
