using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.APIModels.PPOB;
using TorvoNex.Models.APIModels.Train;
using TorvoNex.Services;

namespace TorvoNex.ViewModels.Train
{
    /// <summary>
    /// The train sales report: one row per booked leg between FormDateFrom and FormDateTo (the last
    /// seven days at first), loaded on open, on pull-to-refresh and after a date change. A row
    /// opens its ticket.
    /// </summary>
    public class TrainReportPageViewModel : DateRangeReportViewModel
    {
        private ObservableCollection<TrainReportDetail> _reportData;
        private DelegateCommand<TrainReportDetail> _transcClicked;

        public TrainReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        public ObservableCollection<TrainReportDetail> ReportData { get => _reportData; set => SetProperty(ref _reportData, value); }

        /// <summary>Reloads at once, without the timer's three seconds.</summary>
        protected override void OnDateChanged(object date)
        {
            SetMinMaxDateRange();
            Reload();
        }

        public DelegateCommand<TrainReportDetail> TranscClicked => _transcClicked ?? (_transcClicked = new DelegateCommand<TrainReportDetail>(OnTranscClickedExecuted));

        async void OnTranscClickedExecuted(TrainReportDetail report)
        {
            await _navigationService.NavigateAsync("TrainTicketDetailPage", new NavigationParameters
            {
                { TrainTicketDetailPageViewModel.TRAIN_TRANS_ID, report.TrainTransactionId.ToString() }
            });
        }

        /// <summary>Newest first; a load started later cancels this one.</summary>
        protected override async void LoadReports(CancellationToken ct)
        {
            try
            {
                var query = new ReportQuery { ClientId = Constants.ClientId, StartDate = FormDateFrom.ToString("yyyy-MM-dd"), EndDate = FormDateTo.ToString("yyyy-MM-dd") };
                var res = await _api.GetTrainReport(query, Constants.Authorization, ct);
                ReportData = new ObservableCollection<TrainReportDetail>(res.Details.OrderByDescending(x => x.CreatedAt));
                IsBusy = false;
                IsNoData = ReportData.Count < 1;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                IsNoData = ReportData == null || ReportData.Count < 1;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat laporan. " + e.Message, "OK");
            }
        }
    }
}
