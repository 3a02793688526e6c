/*
 * Code-behind that only builds the page declared in its XAML.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Deposite
{
    public partial class TopupDetailPage : ContentPage
    {
        public TopupDetailPage()
        {
            InitializeComponent();
        }
    }
}
