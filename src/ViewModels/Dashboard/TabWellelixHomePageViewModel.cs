/*
 * Drives the home tab partly by writing to the page directly. SetPage stores the page, finds its
 * labels and wrap layout by name, fills them and wires the menu's tap command. SetPage has to run
 * before anything that calls ShowSaldo, because ShowSaldo reads the stored page. The balance
 * refresh goes through TabDepositPageViewModel, redraws the balance label on success and always
 * stops the page's rotate animation. A menu tap navigates to the page named at Services[item.Id].
 */
using System.Collections.Generic;
using System.Globalization;
using AiForms.Layouts;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorvoNex.Converters;
using TorvoNex.Models.Dashboard;
using TorvoNex.Services;
using TorvoNex.Views.Dashboard;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Dashboard
{
    /// <summary>
    /// The home tab: fills the page's name, role and balance labels and its service menu, whose
    /// item Ids index Services.
    /// </summary>
    public class TabWellelixHomePageViewModel : BindableBase
    {
        /// <summary>
        /// Indexed by MenuCircle.Id: Id 0 opens FlightSearchPage and Id 3 opens PPOBMainPage, so
        /// the array order must follow the Ids in MenuLayanan.
        /// </summary>
        static readonly string[] Services = { "FlightSearchPage", "TrainSearchPage", "HotelSearchPage", "PPOBMainPage" };

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Set only by SetPage, and null until then.
        /// </summary>
        private Page _page;

        public TabWellelixHomePageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public List<MenuCircle> MenuLayanan { get; } = new List<MenuCircle>
        {
            new MenuCircle { Id = 0, Title = "Pesawat", Description = "Pesan tiket pesawat domestik dan intl", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_planes.png" },
            new MenuCircle { Id = 1, Title = "Kereta", Description = "Transaksi kereta api dan railink", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_trains.png" },
            new MenuCircle { Id = 2, Title = "Hotel", Description = "Pesan kamar hotel", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_hotels.png" },
            new MenuCircle { Id = 3, Title = "PPOB", Description = "Bayar tagihan & voucher elektronik", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_payments.png" },
        };

        public void SetPage(Page page)
        {
            _page = page;
            // The labels are found by name, so the page must declare tutname, tutrole and
            // tutsaldo. The name and role are written once here and not refreshed later.
            page.FindByName<Label>("tutname").Text = Constants.Me.Name;
            page.FindByName<Label>("tutrole").Text = Constants.Me.RoleLabel;
            ShowSaldo();
            var menu = page.FindByName<RepeatableWrapLayout>("MenuLayanan");
            // The layout is given the command and its items directly instead of through bindings.
            menu.ItemTapCommand = MenuClicked;
            menu.ItemsSource = MenuLayanan;
        }

        void ShowSaldo()
        {
            // The converter is called by hand outside a binding, and its output is appended to the
            // fixed prefix.
            _page.FindByName<Label>("tutsaldo").Text = "Saldo Rp " + new RupiahFormatConverter().Convert(Constants.Me.DepositTotal, typeof(string), null, CultureInfo.CurrentCulture);
        }

        private DelegateCommand _refreshDepositeAction;
        public DelegateCommand RefreshDepositeAction =>
            _refreshDepositeAction ?? (_refreshDepositeAction = new DelegateCommand(OnRefreshDeposite));

        async void OnRefreshDeposite()
        {
            // Redraws the label only when RefreshDeposit returns true, because no binding watches
            // the balance.
            if (await TabDepositPageViewModel.RefreshDeposit(_dialogService))
                ShowSaldo();
            // Runs in every case, so the refresh icon stops turning even when the refresh failed.
            TabWellelixHomePage.IsRotateAnimationRunning = false;
        }

        private DelegateCommand<MenuCircle> _menuClicked;
        public DelegateCommand<MenuCircle> MenuClicked =>
            _menuClicked ?? (_menuClicked = new DelegateCommand<MenuCircle>(OnMenuClicked));

        async void OnMenuClicked(MenuCircle menu)
        {
            // menu.Id is used directly as the index into Services.
            await _navigationService.NavigateAsync(Services[menu.Id]);
        }
    }
}
