using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Models.APIModels.Deposite;
using TorvoNex.Services;
using TorvoNex.Utils;

namespace TorvoNex.ViewModels.Deposite
{
    /// <summary>
    /// Balance book: the deposit's changes for FormDateFrom..FormDateTo, newest first. Loads on open,
    /// on pull-to-refresh and three seconds after a date change.
    /// </summary>
    public class DepositeBukuSaldoPageViewModel : DateRangeReportViewModel
    {
        public DepositeBukuSaldoPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        private ObservableCollection<DepositHistory> _depositHistories;
        public ObservableCollection<DepositHistory> DepositHistories
        {
            get => _depositHistories;
            set => SetProperty(ref _depositHistories, value);
        }

        /// <summary>
        /// Each call cancels the load still in flight; a failed load keeps the rows already shown.
        /// </summary>
        protected override async void LoadReports(CancellationToken ct)
        {
            try
            {
                var param = new { client_id = Constants.ClientId, start_date = FormDateFrom.ToString("yyyy-MM-dd"), end_date = FormDateTo.ToString("yyyy-MM-dd") };
                var response = await _api.GetBukuSaldo(param, Constants.Authorization, ct);
                DepositHistories = new ObservableCollection<DepositHistory>(response.Details.DepositHistories.OrderByDescending(x => x.CreatedAt));
            }
            catch (Exception er)
            {
                er.SendErrReport();
                Console.WriteLine("GAGAL GET BUKU SALDO: " + er.Message);
            }
            IsBusy = false;
            IsNoData = DepositHistories == null || DepositHistories.Count < 1;
        }
    }
}
