/*
 * Code-behind for the dashboard home page. The constructor builds a four-step tutorial, shows it
 * as a popup one second later unless it has already been guided, and passes the page to its view
 * model. Each time the page appears, it shows the app version. Tapping the balance-refresh image
 * spins it until the static flag is cleared.
 */
using TorvoNex.Controls;
using static TorvoNex.Controls.TutorialView;
using TorvoNex.Services;
using TorvoNex.ViewModels.Dashboard;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabWellelixHomePage : ContentPage
    {
        /// <summary>
        /// Static, so one flag is shared by every instance of this page; the spin loop started by a
        /// tap runs until the balance refresh sets it to false.
        /// </summary>
        public static bool IsRotateAnimationRunning { get; set; }
        public TabWellelixHomePage()
        {
            InitializeComponent();
            // The cast requires the XAML to set a BindingContext of this view model type; any
            // other type throws here.
            var vm = (TabWellelixHomePageViewModel)BindingContext;

            var pageModels = new System.Collections.Generic.List<TutsModel>()
            {
                new TutsModel(){ Widget = tutname, Tooltip = "Ini adalah nama akun Anda" },
                new TutsModel(){ Widget = tutrole, Tooltip = "Ini adalah jenis akun Anda" },
                new TutsModel(){ Widget = tutsaldo, Tooltip = "Ini sisa saldo Anda" },
                new TutsModel(){ Widget = tutlayanan, Tooltip = "Silahkan pilih layanan disini" }
            };
            var pops = new TutorialView(pageModels, "home_dashboard");
            // The callback returns false, so it runs once, one second after construction.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (!pops.IsGuided)
                {
                    this.Navigation.PushPopupAsync(pops);
                }
                return false; // True = Repeat again, False = Stop the timer
            });
            vm.SetPage(this);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Set on every appearance rather than once in the constructor.
            VersiApp.Text = "ver: " + Constants.AppVersion;
        }
        private void SaldoRefresh_Tapped(object sender, System.EventArgs e)
        {
            // Stops a second tap from starting a second spin loop on the same flag.
            if (IsRotateAnimationRunning) return;
            IsRotateAnimationRunning = true;
            var rot_image = (Image)sender;
            int rot = 0;
            // Runs on the main thread because it sets the image's Rotation.
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (IsRotateAnimationRunning)
                {
                    rot_image.Rotation = rot;
                    // Advances one degree per pass and wraps 359 back to 0, so a full turn takes
                    // at least 360 × 5 ms = 1.8 s.
                    if (++rot >= 360) rot = 0;
                    await Task.Delay(5);
                }
                // Once the flag is cleared, the image turns to 360 over 800 ms and then snaps
                // instantly to 0, so the next spin starts from an upright image.
                await rot_image.RotateTo(360, 800).ContinueWith((x) =>
                {
                    rot_image.RotateTo(0, 0);
                });
                System.Console.WriteLine("ROT RESETED");
            });
        }
    }
}
