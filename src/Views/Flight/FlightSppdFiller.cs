/*
 * Shows a modal form for an SPPD number and work description and returns the entry through an
 * awaited task. GetSppd creates the completion source; Save completes it with a new FlightSppd,
 * while Close and the back button complete it with null.
 */
using System;
using System.Threading.Tasks;
using TorvoNex.Models.Flight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlightSppdFiller : ContentPage
    {
        public TaskCompletionSource<FlightSppd> _result { get; private set; }

        public FlightSppdFiller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prefills both entries for editing; a null argument leaves them empty.
        /// </summary>
        public FlightSppdFiller(FlightSppd sppd)
        {
            InitializeComponent();
            if (sppd != null)
            {
                SppdNumberEntry.Text = sppd.Sppd;
                SppdWorkDesc.Text = sppd.WorkDesc;
            }
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            // A second tap before the page has gone finds the result set and pops nothing more.
            if (_result.TrySetResult(null))
                await Navigation.PopModalAsync();
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            // Each field needs at least three characters; otherwise an alert shows and the result
            // stays pending.
            if (SppdNumberEntry.Text == null || SppdNumberEntry.Text.Length < 3)
            {
                await DisplayAlert("PERINGATAN", "Nomor SPPD Salah", "OK");
            }
            else if (SppdWorkDesc.Text == null || SppdWorkDesc.Text.Length < 3)
            {
                await DisplayAlert("PERINGATAN", "Work Desc Salah", "OK");
            }
            else
            {
                if (_result.TrySetResult(new FlightSppd { Sppd = SppdNumberEntry.Text, WorkDesc = SppdWorkDesc.Text}))
                    await Navigation.PopModalAsync();
            }
        }

        public Task<FlightSppd> GetSppd()
        {
            _result = new TaskCompletionSource<FlightSppd>();
            // The task finishes when the user saves, closes or goes back, not when the push
            // completes.
            App.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(this));
            return _result.Task;
        }

        protected override bool OnBackButtonPressed()
        {
            // Releases a caller awaiting GetSppd when the back button dismisses the page.
            _result.TrySetResult(null);
            return base.OnBackButtonPressed();
        }
    }
}
