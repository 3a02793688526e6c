/*
 * Code-behind that only builds the page declared in its XAML.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Academy
{
    public partial class LeaderListPage : ContentPage
    {
        public LeaderListPage()
        {
            InitializeComponent();
        }
    }
}
