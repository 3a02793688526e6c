/*
 * Home tab page that auto-advances a banner carousel, spins a tapped refresh icon and hosts a
 * slide-out menu. OnAppearing creates and starts a seven-second timer that moves the carousel
 * forward, a user scroll restarts it, and OnDisappearing stops it. The spin runs while the static
 * IsRotateAnimationRunning flag is true, so it ends only once that flag is cleared.
 */
using Microsoft.AppCenter.Analytics;
using TorvoNex.Utils;
using CarouselView.FormsPlugin.Abstractions;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SlideOverKit;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Transformations;

namespace TorvoNex.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabHomePage : MenuContainerPage
    {
        private bool IsSlideActive;
		/// <summary>
		/// Counted only while zero, so the first count is kept on later appearances.
		/// </summary>
		private int _slideCount;
		public StoppableTimer _st { get; private set; }
        public static bool IsRotateAnimationRunning { get; set; } = false;

		public TabHomePage()
        {
            InitializeComponent();

			UserAvatar.Transformations = new List<FFImageLoading.Work.ITransformation> {
				new CircleTransformation()
			};

			SlideMenu = new HomeSlideMenu();

			// Restarting on scroll makes the next automatic advance wait a full interval; the null
			// check covers scrolls before OnAppearing creates the timer.
			BannerSlider.Scrolled += (sender, evt) => {
				if(_st != null) {
					_st.Stop();
					_st.Start();
				}
			};
        }

        void Refresh_Saldo_Tapped(object sender, EventArgs e)
        {
            // The flag is static, so a tap during a spin is ignored on every instance.
            if(IsRotateAnimationRunning == true)
            {
                return;
            }

            IsRotateAnimationRunning = true;
            Frame frame = (Frame)sender;
            View rot_image = frame.Content;
            int rot = 0;

            async void Spin()
            {
                
                // Turns one degree about every 5 ms, wrapping from 359 back to 0.
                while (IsRotateAnimationRunning)
                {
                    rot_image.Rotation = rot;
                    rot += 1;
                    if(rot >= 360)
                    {
                        rot = 0;
                    }
                    await Task.Delay(5);
                }
                // After the flag clears, animates to 360 over 800 ms, then snaps the rotation to
                // 0.
                await rot_image.RotateTo(360,800).ContinueWith(x => { rot_image.RotateTo(0.0, 0); });
                Console.WriteLine("ROT RESETED");
            }

            Device.BeginInvokeOnMainThread(Spin);
        }

        private void _startAutoSlide(CarouselViewControl carouselView) {
			
			IsSlideActive = true;

			// Count slide
			if(_slideCount == 0)
				foreach (var item in carouselView.ItemsSource) 
				{
					_slideCount++;
				}

			// Each appearance replaces _st with a new timer.
			_st = new StoppableTimer(TimeSpan.FromSeconds(7), () =>
			{
				// Wraps to the first slide. For 3 slides, position 2 would become 3, which is >= 3,
				// so it goes to 0 instead.
				carouselView.Position = carouselView.Position + 1 >= _slideCount ? 0 : carouselView.Position + 1;
			});  
			_st.Start();
      	}

        protected override void OnAppearing()
        {
            _startAutoSlide(BannerSlider);
        }


        protected override void OnDisappearing()
        {
            IsSlideActive = false;
			_st.Stop();
        }

        /* Event Handlers: */

        public void Handle_Clicked_Menu(object sender, EventArgs e)
        {
            ShowMenu();

            Analytics.TrackEvent("USER OPENED SLIDING MENU");
        }

        protected override bool OnBackButtonPressed()
        {
            // An open menu is closed instantly, and returning true consumes the back press.
            if (SlideMenu.IsShown)
            {
                SlideMenu.HideWithoutAnimations();
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

    }
}
