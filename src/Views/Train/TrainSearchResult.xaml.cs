using System;
using Prism.Behaviors;
using TorvoNex.Converters;
using TorvoNex.ViewModels;
using TorvoNex.Views.Train;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Train
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainSearchResult : ContentPage
    {
        /// <summary>
        /// Cleared by OnDisappearing or when the placeholder hides; the timer callback reads it
        /// each tick, so setting it false stops the loop at the next tick.
        /// </summary>
        public bool IsAnimationRunning { get; set; } = true;
        TrainSearchResultViewModel _viewModel;
        public TrainSearchResult()
        {
            InitializeComponent();

            // Clearing the selection lets the same ticket be tapped again; the ItemTapped
            // behavior, not selection, carries the choice to the view model.
            TicketLs.ItemSelected += (sender, arg) => {
                (sender as ListView).SelectedItem = null;
            };

            // Read right after InitializeComponent, so this holds whatever BindingContext is set
            // at that point; OnDisappearing dereferences it without a null check.
            _viewModel = BindingContext as TrainSearchResultViewModel;

            PlayLoadingAnimation();

            TickedFading.PropertyChanged += (sender, arg) => {
                if (arg.PropertyName.Equals("IsVisible")){
                    if (TickedFading.IsVisible && TicketLs.IsVisible == false) {
                        IsAnimationRunning = true;
                        // Starts a new timer; an old one that has not yet seen the flag cleared
                        // stops at its next tick.
                        PlayLoadingAnimation();
                        System.Console.WriteLine("===== START");
                    }
                    else {
                        IsAnimationRunning = false;
                        System.Console.WriteLine("===== STOP");
                    }
                System.Console.WriteLine("DUMMY VIEW: "+ TickedFading.IsVisible.ToString());
                }
            };
        }

        public bool IsReversed { get; set; }
        int _animation;
        void PlayLoadingAnimation()
        {
            // Every 500 ms the placeholder fades toward 0 or 1 over 800 ms, so each fade is cut
            // short by the next one. Returning false ends the timer once the ticket list is shown,
            // the flag is cleared or a newer timer has started.
            var animation = ++_animation;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () => {
                if (animation != _animation)
                    return false;
                TickedFading.FadeTo(IsReversed ? 1 : 0, 800);
                IsReversed = !IsReversed;
                System.Console.WriteLine("beep... ");
                if (TicketLs.IsVisible == true)
                    return false;
                else
                    return IsAnimationRunning;
            });
        }

        protected override void OnDisappearing()
        {
            IsAnimationRunning = false;
            if (_viewModel._ct != null)
            {
                _viewModel._ct.Cancel();
            }
            
            base.OnDisappearing();
        }
    }
}
