/*
 * Code-behind that only builds the page declared in its XAML.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Deposite
{
    public partial class DepositeTopupPage : ContentPage
    {
        public DepositeTopupPage()
        {
            InitializeComponent();
        }
    }
}
