using System;
using System.Diagnostics;
using TorvoNex.Utils;
using TorvoNex.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatWithCSPage : ContentPage
    {
        readonly Stopwatch stopwatch;

        readonly StoppableTimer timer;

        bool IsWebLoaded = false;

        public ChatWithCSPage()
        {
            InitializeComponent();

            stopwatch = new Stopwatch();

            webs.Source = "https://tawk.to/chat/YOUR_TAWK_PROPERTY_ID/default";

            webs.Navigated += OnFinished;

            var pageTitle = Title;

            timer = new StoppableTimer(TimeSpan.FromSeconds(1), async () =>
            {
                var openStatus = await webs.EvaluateJavaScriptAsync("$_Tawk.isChatOngoing()");

                if (openStatus.Equals("true"))
                {
                    if (!stopwatch.IsRunning)
                        stopwatch.Start();
                    if (stopwatch.Elapsed.Minutes == 0 && stopwatch.Elapsed.Seconds == 0)
                        Title = "Terhubung - " + pageTitle;
                    else
                        Title = string.Format("{0:D2}:{1:D2} - {2}", stopwatch.Elapsed.Minutes, stopwatch.Elapsed.Seconds, pageTitle);
                }
                else
                    Title = pageTitle;
            });
        }

        void OnFinished(object sender, WebNavigatedEventArgs e) => Device.StartTimer(TimeSpan.FromSeconds(3), () =>
        {
            webs.EvaluateJavaScriptAsync($"Tawk_API.setAttributes({{name:\"User"+getUniqueId()+"\",email:\"u"+getUniqueId()+"@mail.com\"}});");
            webs.EvaluateJavaScriptAsync("var doc=document.getElementsByTagName(\"iframe\")[0].contentWindow.document;doc.getElementById(\"chatPanel\").style.top=\"0px\",doc.getElementById(\"formContainer\").style.top=\"0px\";");
            webs.IsVisible = true;
            loadingBlock.IsVisible = false;
            timer.Start(true);
            IsWebLoaded = true;

            return false;
        });

        public string getUniqueId()
            => $"{DeviceInfo.Manufacturer}{DeviceInfo.Model}{DeviceDisplay.MainDisplayInfo.Height}{DeviceInfo.VersionString}"
            .GetHashCode()
            .ToString()
            .Replace("-", "");

        protected override void OnDisappearing()
        {
            timer.Stop();
            stopwatch.Stop();
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            if (!IsWebLoaded)
                return;

            var opts = new string[] { "Batal", "Akhiri Percakapan", "Sembunyikan" };

            var act = await DisplayActionSheet("Keluar Dari Percakapan", opts[0], opts[1], new string[] { opts[2] });

            if (act == null)
                return;

            if(act.Equals(opts[1]))
            {
                if(!await DisplayAlert("Akhiri Percakapan", "Yakin ingin mengakhiri percakapan ini? Jika Ya maka semua percakapan akan terhapus dan menutup halaman ini", "Tidak", "Ya"))
                {
                    await webs.EvaluateJavaScriptAsync("$_Tawk.endChat();");
                    await Navigation.PopModalAsync();
                }
            }
            else if(act.Equals(opts[2]))
            {
                if (!await DisplayAlert("Sembunyikan", "Percakapan akan ditutup dan anda dapat melanjutkan setelahnya. Sesi percakapan akan berakhir otomatis jika dalam waktu 2 menit anda tidak kembali.", "Batal", "Sembunyikan"))
                {
                    await Navigation.PopModalAsync();
                }
            }
        }
    }
}
