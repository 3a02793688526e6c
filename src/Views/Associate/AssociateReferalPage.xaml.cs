/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Associate
{
    public partial class AssociateReferalPage : ContentPage
    {
        
        public AssociateReferalPage()
        {
            InitializeComponent();
        }
    }
}
