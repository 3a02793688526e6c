/*
 * Code-behind that only builds the page declared in its XAML.
 */
using Xamarin.Forms;

namespace TorvoNex.Views.Associate
{
    public partial class AssociateGenealogyPage : ContentPage
    {
        public AssociateGenealogyPage()
        {
            InitializeComponent();
        }
    }
}
