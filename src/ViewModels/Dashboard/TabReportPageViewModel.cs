/*
 * Backs the report tab with a fixed list of five menu items and one tap command. The list is
 * created once per instance and exposed read-only. Tapping an item navigates to the page name
 * stored at Reports[item.Id], so the Ids in the list and the array's order must stay in step when
 * either changes.
 */
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TorvoNex.Models.Dashboard;

namespace TorvoNex.ViewModels.Dashboard
{
    /// <summary>
    /// The report tab: one menu item per report page; an item's Id indexes Reports.
    /// </summary>
    public class TabReportPageViewModel : BindableBase
    {
        /// <summary>
        /// Order matters: item Id 3 (PPOB) opens PurchaseHistoryPage, and Id 4 opens
        /// ProductReportPage.
        /// </summary>
        static readonly string[] Reports = { "FlightReportPage", "TrainReportPage", "HotelReportPage", "PurchaseHistoryPage", "ProductReportPage" };

        private readonly INavigationService _navigationService;

        public TabReportPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public List<MenuCircle> MenuLaporan { get; } = new List<MenuCircle>
        {
            new MenuCircle { Id = 0, Title = "Pesawat", Description = "Laporan transaksi tiket pesawat", Icon = "ic_menu_planes.png" },
            new MenuCircle { Id = 1, Title = "Kereta", Description = "Laporan transaksi tiket kereta api", Icon = "ic_menu_trains.png" },
            new MenuCircle { Id = 2, Title = "Hotel", Description = "Laporan pemesanan kamar hotel", Icon = "ic_menu_hotels.png" },
            new MenuCircle { Id = 3, Title = "PPOB", Description = "Riwayat pembayaran tagihan & voucher", Icon = "ic_menu_payments.png" },
            new MenuCircle { Id = 4, Title = "Produk", Description = "Laporan pesanan produk", Icon = "ic_menu_products.png" },
        };

        private DelegateCommand<MenuCircle> _laporanItemClicked;
        public DelegateCommand<MenuCircle> LaporanItemClicked =>
            _laporanItemClicked ?? (_laporanItemClicked = new DelegateCommand<MenuCircle>(OnLaporanItemClicked));

        async void OnLaporanItemClicked(MenuCircle menu)
        {
            // Uses the Id as the array index with no lookup by name, so a new menu item needs a
            // matching entry at the same position in Reports.
            await _navigationService.NavigateAsync(Reports[menu.Id]);
        }
    }
}
