/*
 * Runs the deposit tab: it hides three buttons at construction, then listens for dashboard tab
 * changes. Selecting tab index 2 fades the buttons in and, one second later, shows the tutorial
 * popup unless it was already guided; any other tab hides them instantly. Tapping the refresh
 * frame spins its content while a static flag stays true, then finishes with a full turn.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorvoNex.Controls;
using Rg.Plugins.Popup.Extensions;

namespace TorvoNex.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabDepositPage : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every instance; it blocks a second spin from starting and is
        /// the spin loop's condition, so setting it false ends the spin.
        /// </summary>
        public static bool IsRotateAnimationRunning { get; set; }
        public TabDepositPage()
        {
            InitializeComponent();
            var tutorials = new List<TutorialView.TutsModel>()
            {
                new TutorialView.TutsModel() { Widget = tutTabDepositNama, Tooltip="Ini nama anda" },
                new TutorialView.TutsModel() { Widget = tutTabDepositSaldo, Tooltip="Ini saldo akhir" },
                new TutorialView.TutsModel() { Widget = tutTabDepositRefress, Tooltip="Klik refress saldo" },
                new TutorialView.TutsModel() { Widget = tutTabDepositMutasi, Tooltip="Klik mutasi saldo" },
                new TutorialView.TutsModel() { Widget = tutTabDepositTopup, Tooltip="Klik tambah saldo" },
                new TutorialView.TutsModel() { Widget = tutTabDepositDataTopup, Tooltip="Klik lihat data topup" },
            };
            var pops = new TutorialView(tutorials, "tab_dep");
            // Zero-duration fades hide the buttons at once, so they can fade in when the tab is
            // shown.
            BtnBukuSaldo.FadeTo(0.0, 0);
            BtnTopup.FadeTo(0.0, 0);
            BtnDataTopup.FadeTo(0.0, 0);
            MessagingCenter.Subscribe<DashboardTabbed, int>(this, "tabchanged", async (sender, tabIndex) =>
            {
                // A newer dashboard's tabs are not this page's: it stops listening, so it can be
                // collected.
                if (sender != Parent) { MessagingCenter.Unsubscribe<DashboardTabbed, int>(this, "tabchanged"); return; }
                if (tabIndex == 2)
                {
                    // The three 500 ms fades run in parallel, and this resumes when the first one
                    // completes.
                    await Task.WhenAny<bool>(
                        BtnBukuSaldo.FadeTo(1.0, 500),
                        BtnTopup.FadeTo(1.0, 500),
                        BtnDataTopup.FadeTo(1.0, 500)
                    );
                    // Returning false makes the callback run only once.
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        if (!pops.IsGuided)
                        {
                            Navigation.PushPopupAsync(pops);
                        }
                        return false;
                    });
                }
                else
                {
                    await Task.WhenAny<bool>(
                        BtnBukuSaldo.FadeTo(0.0, 0),
                        BtnTopup.FadeTo(0.0, 0),
                        BtnDataTopup.FadeTo(0.0, 0)
                    );
                }
            });
        }
        void Refresh_Saldo_Tapped(Object sender, EventArgs e)
        {
            if (IsRotateAnimationRunning) return;
            IsRotateAnimationRunning = true;
            Frame frame = (Frame)sender;
            View rot_image = frame.Content;
            int rot = 0;
#pragma warning disable 4014
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (IsRotateAnimationRunning)
                {
                    rot_image.Rotation = rot;
                    // One degree per 5 ms delay, wrapping from 359 back to 0, so a full turn takes
                    // at least 1.8 seconds.
                    rot = ((rot + 1) >= 360) ? 0 : rot + 1;
                    await System.Threading.Tasks.Task.Delay(5);                    
                }
                // Once the flag is false, the image turns from its current angle to 360 over 800
                // ms, then snaps to 0 so the next spin starts level.
                await rot_image.RotateTo(360.0, 800).ContinueWith(x => {
                    rot_image.RotateTo(0.0, 0);
                });
                Console.WriteLine("ROT RESETED");
            });
#pragma warning restore 4014
        }
    }
}
