/*
 * Code-behind for a hotel transaction report page whose share handler offers two actions from an
 * action sheet. One opens a receipt URL for the bound view model's current transaction, with a
 * service fee the user types in. The other renders RootContainer to an image, writes it to a
 * cached file and shares it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorvoNex.ViewModels;
using TorvoNex.ViewModels.Hotel;
using TorvoNex.Services;

namespace TorvoNex.Views.Hotel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelReportDetailPage : ContentPage
	{
		public HotelReportDetailPage ()
		{
			InitializeComponent ();
		}

        private async void Share_Clicked(object sender, EventArgs e)
        {
            // vm is null if BindingContext is another type, and only the voucher branch reads it.
            HotelReportDetailPageViewModel vm = BindingContext as HotelReportDetailPageViewModel;
            string data = await DisplayActionSheet("PILIHAN", "Batal", null, new string[] { "Unduh Voucher", "Bagikan Screenshot" });
            // Cancelling or dismissing the sheet matches no case, so nothing happens.
            switch (data)
            {
                case "Unduh Voucher":
                    string serviceFee = await new TextInputModal().Choose();
                    // The URL is the endpoint with "/rest" removed, plus
                    // /hotels/receipt/{Id}?service_fee={fee}, with the fee appended as entered.
                    Device.OpenUri(new Uri(Constants.API_ENDPOINT2.Replace("/rest", "") + "/hotels/receipt/" + vm.CurrentTransaction.Id + "?service_fee=" + serviceFee));
                    break;
                case "Bagikan Screenshot":

                    // Any earlier screenshot at this cached path is deleted before the new bytes
                    // are written.
                    string cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("hotel_receipt.png");
                    if (System.IO.File.Exists(cached_out))
                    {
                        System.IO.File.Delete(cached_out);
                    }

                    var screenshot = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", RootContainer);
                    System.IO.File.WriteAllBytes(cached_out, screenshot);

                    // Sharing starts only after the file write has finished.
                    DependencyService.Get<ILocalFileProvider>().ShareImage(cached_out, "Laporan Transaksi Hotel");

                    break;
            }
        }
    }
}
