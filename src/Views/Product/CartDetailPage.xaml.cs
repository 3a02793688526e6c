/*
 * Xamarin.Forms page whose layout comes entirely from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Product
{
    public partial class CartDetailPage : ContentPage
    {
        public CartDetailPage()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
