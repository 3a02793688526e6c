/*
 * Popup page that only builds its content from compiled XAML and has no code of its own.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DummyPopupPage : PopupPage
    {
        public DummyPopupPage()
        {
            InitializeComponent();
        }
    }
}
