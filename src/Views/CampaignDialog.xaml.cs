/*
 * Popup page built from its XAML; the Tutup_Clicked handler closes it by popping the top page off
 * the Rg.Plugins.Popup stack.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CampaignDialog : PopupPage
    {
        public CampaignDialog()
        {
            InitializeComponent();
        }

        async void Tutup_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
    }
}
