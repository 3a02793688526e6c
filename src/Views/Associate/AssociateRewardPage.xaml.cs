/*
 * Xamarin.Forms page whose constructor does nothing but load its XAML-declared layout.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Associate
{
    public partial class AssociateRewardPage : ContentPage
    {
        
        public AssociateRewardPage()
        {
            InitializeComponent();
        }
    }
}
