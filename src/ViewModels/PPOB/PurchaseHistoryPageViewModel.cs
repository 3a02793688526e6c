/*
 * Loads the purchase history for the date range held by DateRangeReportViewModel, which also
 * supplies _api, _navigationService, IsBusy and IsNoData. The bill report and the phone-credit
 * report for the same range are fetched one after the other, merged into PulsaReports and sorted
 * by CreatedAt with the newest first. Tapping a row opens TransDetailPop with that row.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Services;

namespace TorvoNex.ViewModels.PPOB
{
    /// <summary>
    /// Purchase history: the bill payments and phone credit bought in FormDateFrom..FormDateTo,
    /// newest first. Loads on open, on pull-to-refresh and 3 s after a date change.
    /// </summary>
    public class PurchaseHistoryPageViewModel : DateRangeReportViewModel
    {
        public PurchaseHistoryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        private ObservableCollection<PulsaReportDetail> _pulsaReports;
        public ObservableCollection<PulsaReportDetail> PulsaReports
        {
            get => _pulsaReports;
            set => SetProperty(ref _pulsaReports, value);
        }

        private DelegateCommand<PulsaReportDetail> _transcClicked;
        public DelegateCommand<PulsaReportDetail> TranscClicked =>
            _transcClicked ?? (_transcClicked = new DelegateCommand<PulsaReportDetail>(OnTranscClicked));

        async void OnTranscClicked(PulsaReportDetail report)
        {
            await _navigationService.NavigateAsync("TransDetailPop", new NavigationParameters
            {
                { TransDetailPopViewModel.REPORT_DETAIL, report }
            });
        }

        /// <summary>
        /// Each load cancels the one before; the bill and the phone credit reports are merged.
        /// </summary>
        protected override async void LoadReports(CancellationToken ct)
        {
            var query = new ReportQuery
            {
                ClientId = Constants.ClientId,
                StartDate = FormDateFrom.ToString("yyyy-MM-dd"),
                EndDate = FormDateTo.ToString("yyyy-MM-dd")
            };
            var ppob = await PPOBRequest.Send(_dialogService, () => _api.GetPPOBReport(query, Constants.Authorization, ct), r => (r.Status.Code, r.Status.Message));
            // The phone-credit report is requested only when the bill report succeeded, so a
            // non-null pulsa below also means a non-null ppob.
            var pulsa = ppob == null ? null : await PPOBRequest.Send(_dialogService, () => _api.GetPulsaReport(query, Constants.Authorization, ct), r => (r.Status.Code, r.Status.Message));
            // A cancelled load returns without touching the list or IsBusy, leaving both to the
            // newer load.
            if (ct.IsCancellationRequested) return;
            // If either request failed, the list from the last successful load stays.
            if (pulsa != null)
                PulsaReports = new ObservableCollection<PulsaReportDetail>(ppob.Details.Concat(pulsa.Details).OrderByDescending(x => x.CreatedAt));
            IsBusy = false;
            // No data means either no list yet or an empty one.
            IsNoData = PulsaReports == null || PulsaReports.Count < 1;
        }
    }
}
