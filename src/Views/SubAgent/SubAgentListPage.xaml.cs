/*
 * Xamarin.Forms page whose constructor loads its layout from the paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.SubAgent
{
    public partial class SubAgentListPage : ContentPage
    {
        public SubAgentListPage()
        {
            InitializeComponent();
        }
    }
}
