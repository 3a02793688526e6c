/*
 * Drives the animations of a flight summary page: a dimming overlay, a plane icon and a chevron
 * arrow above a fare panel. The constructor snaps the icon and arrow to offset start positions,
 * and half a second after each appearance they animate back home while the overlay fades out.
 * Tapping the fare panel toggles the overlay and arrow, and IsFareViewExpanded records which way
 * the next tap goes.
 */
using FFImageLoading.Forms;
using Prism.Unity;
using TorvoNex.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlightSummaryPage : ContentPage
    {
        public bool IsFareViewExpanded { get; set; }

        public FlightSummaryPage()
        {
            InitializeComponent();
            // On the first appearance the panel is not measured yet (Height -1), so its first size
            // sets the bottom padding again.
            FareViewMinimum.SizeChanged += (s, e) => ScrollViewBody.Padding = new Thickness(0, 0, 0, FareViewMinimum.Height + 80);

            StartFlightFlyAnimation();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ScrollViewBody.Padding = new Thickness(0, 0, 0, FareViewMinimum.Height + 80);
            
            Device.BeginInvokeOnMainThread(() =>
            {
            });



            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // WhenAny resumes after the first 300 ms animation ends, so the overlay is
                    // hidden while the icon's 500 ms move may still run.
                    await Task.WhenAny(DimBody.FadeTo(0, 300),
                        IcFlightTop.TranslateTo(0, 0, 500, Easing.CubicInOut),
                        CheviUpArrow.RotateTo(0, 300));

                    DimBody.IsVisible = false;

                });
                // Returning false makes the timer fire only once.
                return false;
            });
        }

        private async void StartFlightFlyAnimation()
        {
            // Zero-length animations place the icon and the arrow at their start state at once.
            await IcFlightTop.TranslateTo(-150, 150, 0);

            await CheviUpArrow.RotateTo(180, 0);
        }

        private async void FareViewMinimum_OnTapped(object sender, EventArgs e)
        {
            // The overlay is shown before it fades in and hidden only after it fades out.
            if (!IsFareViewExpanded)
                DimBody.IsVisible = true;

            await Task.WhenAny(DimBody.FadeTo(IsFareViewExpanded ? 0 : 1, 300),
                CheviUpArrow.RotateTo(IsFareViewExpanded ? 0 : 180, 300));

            if (IsFareViewExpanded)
                DimBody.IsVisible = false;

            IsFareViewExpanded = !IsFareViewExpanded;
        }
    }
}
