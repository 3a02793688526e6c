using Xamarin.Forms.Xaml;

namespace TorvoNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage
    {
        public MainPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates btnRefresh; the button starts hidden.
            btnRefresh.IsVisible = false;
        }
    }
}
