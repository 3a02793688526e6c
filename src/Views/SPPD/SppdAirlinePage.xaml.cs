using System;
using TorvoNex.Models.SPPD;
using TorvoNex.ViewModels.SPPD;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.SPPD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SppdAirlinePage : ContentPage
    {
        /// <summary>
        /// One travel request: its legs (PESAN opens the flight search), stays (a tap opens the
        /// hotel search) and travellers.
        /// </summary>
        public SppdAirlinePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A leg's PESAN. Clicked rather than a Command, since a Command would enable the button
        /// whatever the leg's BookingEnable says.
        /// </summary>
        private void Pesan_Clicked(object sender, EventArgs e)
        {
            var leg = (SPPDModel.DinasAirline)((Button)sender).BindingContext;
            ((SppdAirlinePageViewModel)BindingContext).OnAirlineSelected.Execute(leg);
        }
    }
}
