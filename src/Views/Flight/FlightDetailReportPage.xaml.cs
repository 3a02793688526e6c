using TorvoNex.Services;
using TorvoNex.ViewModels.Flight;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorvoNex.Views.Flight
{
    public partial class FlightDetailReportPage : ContentPage
    {
        public FlightDetailReportPage()
        {
            InitializeComponent();
        }

        private async void Share_Clicked(object sender, EventArgs e)
        {
            FlightDetailReportPageViewModel vm = BindingContext as FlightDetailReportPageViewModel;
            var result = await DisplayActionSheet("PILIHAN", "Batal", null, new string[] { "Unduh Tiket", "Bagikan Screenshot" });

            // Cases must match the action sheet labels exactly; choosing "Batal" or dismissing the
            // sheet matches no case, so nothing happens.
            switch (result)
            {
                case "Unduh Tiket":
                    {
                        var service_fee = await new TextInputModal().Choose();
                        // The receipt URL uses the API host with every "/rest" removed, passes the
                        // entered fee as the service_fee query value, and opens outside the app.
                        Device.OpenUri(new Uri($"{Constants.API_ENDPOINT2.Replace("/rest", "")}/airlines/receipt/{vm.PrevReport.Id}?service_fee={service_fee}"));
                        break;
                    }

                case "Bagikan Screenshot":
                    await ShareScreenshot();
                    break;
            }
        }

        private async Task ShareScreenshot()
        {
            var cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("flight_receipt.png");
            if (File.Exists(cached_out)) File.Delete(cached_out);

            // Paint the scroll root opaque only while capturing so the image gets a solid
            // background; it is set back to transparent right after.
            ContentScrollRoot.BackgroundColor = Color.FromHex("#f4f4f4");

            var bytes = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", ContentScrollRoot);
            File.WriteAllBytes(cached_out, bytes);

            ContentScrollRoot.BackgroundColor = Color.Transparent;

            DependencyService.Get<ILocalFileProvider>().ShareImage(cached_out, "Laporan Transaksi Pesawat");
        }
    }
}
