/*
 * Code-behind that only builds the page declared in its XAML.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Academy
{
    public partial class CBOToolsPage : ContentPage
    {
        public CBOToolsPage()
        {
            InitializeComponent();
        }
    }
}
