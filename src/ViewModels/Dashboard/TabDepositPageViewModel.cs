/*
 * Backs the deposit tab. It shows the signed-in user's balance from Constants.Me, refreshes it
 * from the server on request, and opens the ledger, top-up and top-up data pages. RefreshDeposit
 * is static and internal, so it can be called without an instance. It writes the new total into
 * the shared Constants.Me and reports success, after which OnRefreshDeposite raises the change of
 * CurrentUser so bindings reread it.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TorvoNex.Models.APIModels.Login;
using TorvoNex.Services;
using TorvoNex.Services.API;
using TorvoNex.Utils;
using TorvoNex.Views.Dashboard;

namespace TorvoNex.ViewModels.Dashboard
{
    /// <summary>
    /// The deposit tab: the user's balance with its refresh, and the three deposit pages.
    /// </summary>
    public class TabDepositPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private string _title = "Deposit";

        public TabDepositPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// User is not observable, so a changed balance is announced as a change of CurrentUser.
        /// </summary>
        public User CurrentUser => Constants.Me;

        private DelegateCommand _refreshDepositeAction;
        public DelegateCommand RefreshDepositeAction =>
            _refreshDepositeAction ?? (_refreshDepositeAction = new DelegateCommand(OnRefreshDeposite));

        async void OnRefreshDeposite()
        {
            // Only a successful refresh raises the change. On failure the alert has already been
            // shown and the old balance stays.
            if (await RefreshDeposit(_dialogService))
                RaisePropertyChanged(nameof(CurrentUser));
            // The page's static rotate flag is cleared after every refresh, whether or not it
            // succeeded, because RefreshDeposit handles its listed failures and returns false
            // instead of throwing.
            TabDepositPage.IsRotateAnimationRunning = false;
        }

        /// <summary>
        /// Reads the balance from the server into Constants.Me; false, after telling the user, when
        /// it could not.
        /// </summary>
        internal static async Task<bool> RefreshDeposit(IPageDialogService dialogService)
        {
            try
            {
                // A new client is created on each call, so nothing is kept between refreshes.
                var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT, new RefitSettings(new NewtonsoftJsonContentSerializer()));
                // An empty object is sent as the body, and Constants.Authorization is passed as
                // the second argument.
                var result = await api.CheckDeposite(new { }, Constants.Authorization);
                if (result.Status.Code == 200)
                {
                    // Only DepositTotal is copied. Because Constants.Me is shared, every reader of
                    // it sees the new balance.
                    Constants.Me.DepositTotal = result.Details.DepositTotal;
                    return true;
                }
                // A non-200 status shows the first server message and falls through to return
                // false.
                await dialogService.DisplayAlertAsync("KESALAHAN", result.Status.Message[0], "OK");
            }
            catch (Exception e) when (e is ApiException || e is HttpRequestException || e is WebException)
            {
                // Only these three exception types are caught here. Each is reported, then shown
                // to the user with the exception's message appended.
                e.SendErrReport();
                await dialogService.DisplayAlertAsync("KESALAHAN", "Saldo tidak dapat dimuat. " + e.Message, "OK");
            }
            return false;
        }

        private DelegateCommand _bukuSaldoClicked;
        public DelegateCommand BukuSaldoClicked =>
            _bukuSaldoClicked ?? (_bukuSaldoClicked = new DelegateCommand(OnBukuSaldoClicked));

        /// <summary>
        /// These three handlers differ only in the route name, which is passed as it is with no
        /// parameters.
        /// </summary>
        async void OnBukuSaldoClicked()
        {
            await _navigationService.NavigateAsync("DepositeBukuSaldoPage");
        }

        private DelegateCommand _topupSaldoClicked;
        public DelegateCommand TopupSaldoClicked =>
            _topupSaldoClicked ?? (_topupSaldoClicked = new DelegateCommand(OnTopupSaldoClicked));

        async void OnTopupSaldoClicked()
        {
            await _navigationService.NavigateAsync("DepositeTopupPage");
        }

        private DelegateCommand _dataTopupClicked;
        public DelegateCommand DataTopupClicked =>
            _dataTopupClicked ?? (_dataTopupClicked = new DelegateCommand(OnDataTopupClicked));

        async void OnDataTopupClicked()
        {
            await _navigationService.NavigateAsync("DepositeDataTopupPage");
        }
    }
}
