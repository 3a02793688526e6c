/*
 * Pulses a fading loading placeholder while hotel results load, and stops the pulse once the
 * results list shows or the page goes away. The constructor takes the view model from the binding
 * context, starts a repeating timer, and watches the placeholder's visibility to restart or halt
 * it. Leaving the page cancels the view model's cancellation source.
 */
using System;
using TorvoNex.ViewModels.Hotel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Hotel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelSearchResultPage : ContentPage
    {
        private readonly HotelSearchResultPageViewModel _bc;

        public HotelSearchResultPage()
        {
            InitializeComponent();

            _bc = this.BindingContext as HotelSearchResultPageViewModel;

            PlayLoadingAnimation();


            this.LoadingTiles.PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName.Equals("IsVisible"))
                {

                    // A new pulse starts only while the placeholder is shown and the list is
                    // hidden; any other change clears the flag, so the running timer ends at its
                    // next tick.
                    if (LoadingTiles.IsVisible == true &&
                      HotelLs.IsVisible == false)
                    {
                        IsAnimationRunning = true;
                        // Each restart starts a new timer; an earlier timer still running stops
                        // at its next tick.
                        PlayLoadingAnimation();
                        Console.WriteLine("===== START");
                    }
                    else
                    {
                        IsAnimationRunning = false;
                        Console.WriteLine("===== STOP");
                    }

                    Console.WriteLine("DUMMY VIEW: " + LoadingTiles.IsVisible.ToString());
                }
            };
        }

        bool IsReversed = false;
        bool IsAnimationRunning = true;
        /// <summary>
        /// Counts started timers, and each timer keeps the count it began with. For example, a
        /// second start raises it to 2, so the first timer, holding 1, returns false on its next
        /// tick.
        /// </summary>
        int AnimationRun;

        private void PlayLoadingAnimation()
        {
            var run = ++AnimationRun;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                // Only the latest timer flips the fade; an older one stops here.
                if (run != AnimationRun) return false;
                // The target opacity alternates between ticks: the first tick fades to 0 over 800
                // ms, and the next fades back to 1.
                LoadingTiles.FadeTo(IsReversed ? 1 : 0, 800);
                IsReversed = !IsReversed;

                Console.WriteLine("beep... ");

                // Returning false stops Device.StartTimer from repeating, so a visible list ends
                // the pulse whatever the flag says.
                if (HotelLs.IsVisible == true)
                {
                    return false;
                }
                else
                {
                    return this.IsAnimationRunning;
                }

            });
        }



        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection raises ItemSelected again with a null item, and this return
            // ends that second call.
            if (e.SelectedItem == null) return;
            (sender as ListView).SelectedItem = null;
        }

        protected override void OnDisappearing()
        {
            //check if task already running
            if (_bc._ct != null)
            {
                _bc._ct.Cancel();
            }

            this.IsAnimationRunning = false;
        }

    }
}
