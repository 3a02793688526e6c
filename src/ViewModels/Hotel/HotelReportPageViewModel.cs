/*
 * Lists hotel bookings for the chosen date range on top of DateRangeReportViewModel, which
 * supplies the dates, the flags, the API client and cancellation. This class supplies the query,
 * the result list and the row command. A successful load replaces HotelReports in server order,
 * while failures alert and keep the old list.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Services;

namespace TorvoNex.ViewModels.Hotel
{
    /// <summary>
    /// Hotel booking report. Loads the bookings made FormDateFrom..FormDateTo on open, on
    /// pull-to-refresh and a moment after a date change; a row opens the booking's detail.
    /// </summary>
    public class HotelReportPageViewModel : DateRangeReportViewModel
    {
        private ObservableCollection<HotelReportDetail> _hotelReports;
        private DelegateCommand<HotelReportDetail> _onTransClicked;

        public HotelReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        public ObservableCollection<HotelReportDetail> HotelReports
        {
            get => _hotelReports;
            set => SetProperty(ref _hotelReports, value);
        }

        /// <summary>
        /// Built on first read and cached.
        /// </summary>
        public DelegateCommand<HotelReportDetail> OnTransClicked => _onTransClicked ?? (_onTransClicked = new DelegateCommand<HotelReportDetail>(OnTransClickedExecuted));

        async void OnTransClickedExecuted(HotelReportDetail report)
        {
            // The booking id is converted to a string before it is passed under HOTEL_TRANS_ID.
            var parameters = new NavigationParameters
            {
                { HotelReportDetailPageViewModel.HOTEL_TRANS_ID, report.Id.ToString() }
            };
            await _navigationService.NavigateAsync("HotelReportDetailPage", parameters);
        }

        /// <summary>
        /// Each call cancels the load before it, so only the latest range fills the list.
        /// </summary>
        protected override async void LoadReports(CancellationToken ct)
        {
            try
            {
                // Dates go out as yyyy-MM-dd, so the times of day on FormDateFrom and FormDateTo
                // are ignored.
                var query = new ReportQuery
                {
                    ClientId = Constants.ClientId,
                    StartDate = FormDateFrom.ToString("yyyy-MM-dd"),
                    EndDate = FormDateTo.ToString("yyyy-MM-dd")
                };
                var res = await _api.GetHotelReport(query, Constants.Authorization, ct);
                // Cleared before the status check, so the busy flag is off on both success and
                // server error.
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    // Only the first status message is shown.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // Kept in the order the server returns, with no sorting applied.
                HotelReports = new ObservableCollection<HotelReportDetail>(res.Details);
                IsNoData = HotelReports.Count < 1;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception er)
            {
                // Cancellation was caught above without touching IsBusy. Here the failure is
                // reported, and IsNoData reflects the list still shown, which is true when none
                // has loaded.
                Utils.Utils.SendErrReport(er);
                IsBusy = false;
                IsNoData = HotelReports == null || HotelReports.Count < 1;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat laporan hotel. " + er.Message, "OK");
            }
        }
    }
}
