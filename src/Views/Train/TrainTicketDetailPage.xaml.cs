using TorvoNex.Models;
using TorvoNex.Services;
using TorvoNex.ViewModels.Train;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Train
{
    public partial class TrainTicketDetailPage : ContentPage
    {
        public TrainTicketDetailPage()
        {
            InitializeComponent();
        }
        public void GetTrans(String id)
        {
            // BindingContext must already be a TrainTicketDetailPageViewModel.
            var vm = this.BindingContext as TrainTicketDetailPageViewModel;
            vm.LoadDetailReport(id);
        }

        public async void TrainDepart_Share(object sender, EventArgs e)
        {
            string cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("train_receipt_dep.png");
            if (File.Exists(cached_out))
            {
                File.Delete(cached_out);
            }
            (sender as Xamarin.Forms.View).IsVisible = false;
            // The tapped control is hidden during the capture and shown again only after the bytes
            // are written, so it stays out of the image if it sits inside the captured view.
            byte[] upload = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView(ImageProcess.TRAIN_INVOICE, DepartTicket);
            File.WriteAllBytes(cached_out, upload);
            (sender as Xamarin.Forms.View).IsVisible = true;
            DependencyService.Get<ILocalFileProvider>().ShareImage(cached_out, "Laporan Transaksi Kereta Api");
        }

        public async void TrainReturn_Share(object sender, EventArgs e)
        {
            // A separate file name keeps the return image apart from the outbound one.
            string cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("train_receipt_ret.png");
            if (File.Exists(cached_out))
            {
                File.Delete(cached_out);
            }
            (sender as Xamarin.Forms.View).IsVisible = false;
            var upload = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView(ImageProcess.TRAIN_INVOICE, ReturnTicket);
            File.WriteAllBytes(cached_out, upload);
            (sender as Xamarin.Forms.View).IsVisible = true;
            DependencyService.Get<ILocalFileProvider>().ShareImage(cached_out, "Laporan Transaksi Kereta Api");
        }

        public async void TrainTicket_Download(object sender, EventArgs e)
        {
            var vm = this.BindingContext as TrainTicketDetailPageViewModel;
            TextInputModal inputModal = new TextInputModal();
            string serviceFee = await inputModal.Choose();
            // The receipt path lies outside the "/rest" part of the API endpoint, so that segment
            // is stripped before the transaction id and the entered fee are appended.
            Device.OpenUri(new Uri(Constants.API_ENDPOINT2.Replace("/rest", "") + "/trains/receipt/" + vm.CurrentReport.Details.Transactions.Id + "?service_fee="+serviceFee));
        }
    }
}
