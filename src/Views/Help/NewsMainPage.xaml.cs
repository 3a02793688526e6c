/*
 * Page built from XAML whose item-tap handler pushes a NewsReadPage for the tapped item; any item
 * that is not a NewsContent makes the cast throw.
 */
using TorvoNex.Models.Dashboard;
using Xamarin.Forms;

namespace TorvoNex.Views.Help
{
    public partial class NewsMainPage : ContentPage
    {
        public NewsMainPage()
        {
            InitializeComponent();
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Navigation.PushAsync(new NewsReadPage((NewsContent)e.Item));
        }
    }
}
