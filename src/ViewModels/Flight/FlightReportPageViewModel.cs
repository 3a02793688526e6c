/*
 * Loads the signed-in client's flight transactions for the chosen date range and lets each row
 * fold out or open its detail. The range, the busy and no-data flags, the API client and the
 * cancellation token come from DateRangeReportViewModel. This class supplies LoadReports and the
 * row commands. A successful load replaces ReportTrans with a new sorted collection; a server
 * error or an exception shows an alert and keeps the previous list.
 */
using System;
using System.Linq;
using System.Threading;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.APIModels.Flight;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Services;
using TorvoNex.Utils;

namespace TorvoNex.ViewModels.Flight
{
    /// <summary>
    /// The flight booking report: the user's transactions created FormDateFrom..FormDateTo (the last
    /// seven days at first), newest first. A tapped row folds out its commission, DETAIL and, for an
    /// open booking, ISSUED NOW; both open the transaction's detail.
    /// </summary>
    public class FlightReportPageViewModel : DateRangeReportViewModel
    {
        private CustomObservableCollection<FlightReportItem> _reportTrans;
        private DelegateCommand<FlightReportItem> _transcClicked;
        private DelegateCommand<FlightReportItem> _detailClicked;
        private DelegateCommand<FlightReportItem> _detailClickedIssued;

        public FlightReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        public CustomObservableCollection<FlightReportItem> ReportTrans
        {
            get => _reportTrans;
            set => SetProperty(ref _reportTrans, value);
        }

        /// <summary>
        /// Commands are built on first read and cached.
        /// </summary>
        public DelegateCommand<FlightReportItem> TranscClicked => _transcClicked ?? (_transcClicked = new DelegateCommand<FlightReportItem>(OnTranscClicked));

        public DelegateCommand<FlightReportItem> DetailClicked => _detailClicked ?? (_detailClicked = new DelegateCommand<FlightReportItem>(OpenDetail));

        /// <summary>
        /// Runs the same OpenDetail as DetailClicked; only the button it is bound to differs.
        /// </summary>
        public DelegateCommand<FlightReportItem> DetailClickedIssued => _detailClickedIssued ?? (_detailClickedIssued = new DelegateCommand<FlightReportItem>(OpenDetail));

        /// <summary>Folds the row out or in; the list redraws just that row.</summary>
        void OnTranscClicked(FlightReportItem item)
        {
            item.IsExpanded = !item.IsExpanded;
            // The arrow angle follows the new state: 180 when expanded and 0 when folded.
            item.RotArrow = item.IsExpanded ? 180 : 0;
            ReportTrans.ReportItemChange(item);
        }

        async void OpenDetail(FlightReportItem item)
        {
            // The whole FlightReportItem is passed under REPORT_KEY, so the detail page gets the
            // row as it was already loaded.
            await _navigationService.NavigateAsync("FlightDetailReportPage", new NavigationParameters
            {
                { FlightDetailReportPageViewModel.REPORT_KEY, item }
            });
        }

        /// <summary>Newest first; a load started later cancels this one.</summary>
        protected override async void LoadReports(CancellationToken ct)
        {
            try
            {
                // Dates are sent as yyyy-MM-dd strings, so only the date parts of FormDateFrom and
                // FormDateTo matter.
                var query = new ReportQuery { ClientId = Constants.ClientId, StartDate = FormDateFrom.ToString("yyyy-MM-dd"), EndDate = FormDateTo.ToString("yyyy-MM-dd") };
                var res = await _api.GetFlightReport(query, Constants.Authorization, ct);
                // The busy flag is cleared before the status check, so it is off on both the
                // success path and the server-error path.
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    // Only the first status message is shown, and a null first message shows as an
                    // empty alert.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // Sorted by CreatedAt descending before wrapping, so the list shows the newest
                // transaction first.
                ReportTrans = new CustomObservableCollection<FlightReportItem>(res.Details.OrderByDescending(x => x.CreatedAt));
                // Set only after a successful load; an empty Details list shows the no-data state.
                IsNoData = ReportTrans.Count < 1;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // A cancelled load ends silently above without touching IsBusy or the list. Any
                // other failure is reported here, and IsNoData then reflects whatever list is
                // still shown, which is true when none was ever loaded.
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                IsNoData = ReportTrans == null || ReportTrans.Count < 1;
                // The exception message is appended to the fixed text shown to the user.
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat laporan pesawat. " + e.Message, "OK");
            }
        }
    }
}
