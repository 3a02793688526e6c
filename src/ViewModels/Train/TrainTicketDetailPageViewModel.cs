/*
 * Loads one train transaction from the API when the page is navigated to with an id, and exposes
 * it through change-notifying properties for binding. OnNavigatedTo reads the id and starts
 * LoadDetailReport. That method cancels any earlier request through the shared _ct, numbers the
 * passengers, splits the bookings into DepartBooking and ReturnBooking, and sets CurrentReport
 * last. A non-200 status or any failure other than cancellation shows an alert and pops the page,
 * and IsBusy is cleared on every path.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Services;
using TorvoNex.Services.API;

namespace TorvoNex.ViewModels.Train
{
    /// <summary>
    /// One train transaction, loaded by id when the page is navigated to: the departure ticket
    /// (Bookings[0]) and on a round trip the return ticket (Bookings[1]), with the passengers
    /// numbered from 1.
    /// </summary>
    public class TrainTicketDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>Navigation parameter key of the transaction id (a string).</summary>
        public static readonly string TRAIN_TRANS_ID = "train.trans.id";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Token source of the request in flight; every load replaces it, so only the newest
        /// request is left uncancelled.
        /// </summary>
        private CancellationTokenSource _ct;

        /// <summary>
        /// Starts true so the page shows loading before OnNavigatedTo runs; if no id arrives, it
        /// stays true.
        /// </summary>
        private bool _isBusy = true;
        private string _loadingTitle = "Memuat Tiket";
        private TrainReportDetailModel _currentReport;
        private TrainTransBooking _departBooking;
        private TrainTransBooking _returnBooking;

        public TrainTicketDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public string LoadingTitle { get => _loadingTitle; set => SetProperty(ref _loadingTitle, value); }
        public TrainReportDetailModel CurrentReport { get => _currentReport; set => SetProperty(ref _currentReport, value); }
        public TrainTransBooking DepartBooking { get => _departBooking; set => SetProperty(ref _departBooking, value); }
        public TrainTransBooking ReturnBooking { get => _returnBooking; set => SetProperty(ref _returnBooking, value); }

        /// <summary>A load started later cancels this one; any failure shows the message and leaves the page.</summary>
        public async void LoadDetailReport(string id)
        {
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                var res = await _api.GetTrainReportDetail(new { client_id = Constants.ClientId, id = id }, Constants.Authorization, _ct.Token);
                // Cleared before the status check so the busy indicator is gone before any alert
                // appears.
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    await _navigationService.GoBackAsync();
                    return;
                }
                var transaction = res.Details.Transactions;
                // Passenger numbers are 1-based: three passengers get Index 1, 2 and 3.
                for (int i = 0; i < transaction.Passengers.Count; i++)
                {
                    transaction.Passengers[i].Index = i + 1;
                }
                // With one booking, ReturnBooking is null; with two, the second one is the return.
                // An empty Bookings list throws here and ends in the general catch, which alerts
                // and leaves the page.
                DepartBooking = transaction.Bookings[0];
                ReturnBooking = transaction.Bookings.Count > 1 ? transaction.Bookings[1] : null;
                // Set last so views bound to CurrentReport are notified only after the numbering
                // and both bookings are in place.
                CurrentReport = res;
            }
            catch (TaskCanceledException)
            {
                // A load replaced by a newer one ends quietly, with no alert and no navigation.
                IsBusy = false;
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat tiket. " + e.Message, "OK");
                await _navigationService.GoBackAsync();
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var id = parameters.GetValue<string>(TRAIN_TRANS_ID);
            if (id != null)
            {
                LoadDetailReport(id);
            }
        }
    }
}
