/*
 * Builds a fixed list of four service menu entries when the page is constructed and binds it as
 * the items source of the MenuLayanan element declared in the page's XAML.
 */
using System.Collections.Generic;
using TorvoNex.Models.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views
{
    public partial class DummyPage
    {
        public DummyPage()
        {
            // InitializeComponent must run first because it creates MenuLayanan from the XAML;
            // setting ItemsSource before it would hit a null field.
            InitializeComponent();

            List<MenuCircle> menuLayanan = new List<MenuCircle>
            {
                new MenuCircle()
                {
                    // All entries share one background color; only title, description and icon
                    // file differ.
                    Title = "Pesawat",
                    Description = "Pesan tiket pesawat domestik dan intl",
                    Color = Color.FromHex("#E4E8F0"),
                    Icon = "ic_menu_planes.png"
                },
                new MenuCircle()
                {
                    Title = "Kereta",
                    Description = "Transaksi kereta api dan railink",
                    Color = Color.FromHex("#E4E8F0"),
                    Icon = "ic_menu_trains.png"
                },
                new MenuCircle()
                {
                    Title = "Hotel",
                    Description = "Pesan kamar hotel",
                    Color = Color.FromHex("#E4E8F0"),
                    Icon = "ic_menu_hotels.png"
                },
                new MenuCircle()
                {
                    Title = "PPOB",
                    Description = "Bayar tagihan & voucher elektronik",
                    Color = Color.FromHex("#E4E8F0"),
                    Icon = "ic_menu_payments.png"
                }
            };

            // A plain List raises no change notifications, so items added after this assignment
            // would not appear.
            MenuLayanan.ItemsSource = menuLayanan;
        }
    }
}
