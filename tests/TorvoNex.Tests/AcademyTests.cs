/*
 * Drives the CBO Academy screens through the phone test host: each test logs in, opens the home
 * tab, taps the academy tile and a menu entry, then reads the screen as a text description made of
 * "Label:" and "Row:" lines. Assertions match exact runs of those lines, so the order of items and
 * their line breaks matter. Some tests also read the page's view model, or walk its visual tree on
 * the host thread through Run, to check state the description does not show.
 */
using System;
using System.Linq;
using AiForms.Layouts;
using Phone;
using TorvoNex.ViewModels.Academy;
using TorvoNex.Views.Academy;
using TorvoNex.Views.Ekit;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class AcademyTests : PhoneTest
    {
        static void OpenHome()
        {
            LogInAs();
            Screen.Push("campaign_page=TabHomePage");
            PhoneHost.Settle();
        }

        /// <summary>
        /// Every tap is followed by Settle so that the next tap acts on the newly pushed page. The
        /// returned description is of the menu page, taken before any further interaction.
        /// </summary>
        static string Open(string menu)
        {
            OpenHome();
            Screen.Tap("CBO Academy");
            PhoneHost.Settle();
            Screen.Tap(menu);
            PhoneHost.Settle();
            return Screen.Describe();
        }

        [Fact]
        public void AcademyVideoShowsTaggedVideosAndAChipFilters()
        {
            var list = Open("CBO Video");
            Assert.Equal("CBO Video", Screen.TopPage().Title);
            // Each chip is a name label followed by its count label, so the 3 under Semua matches
            // the three video rows asserted next.
            Assert.Contains("Label: Semua\nLabel: 3\nLabel: Penjualan\nLabel: 2\nLabel: Pesawat\nLabel: 1", list);
            Assert.Contains("Row: Cara Menjual Tiket Pesawat | 12:30\nRow: Membangun Tim Agen | 18:05\nRow: Menawarkan Paket Tour | 09:45", list);
            Assert.DoesNotContain("Promo Tahun Lalu", list);

            Screen.Tap("Penjualan");
            PhoneHost.Settle();
            var filtered = Screen.Describe();
            Assert.Contains("Row: Cara Menjual Tiket Pesawat | 12:30\nRow: Menawarkan Paket Tour | 09:45", filtered);
            Assert.DoesNotContain("Membangun Tim Agen", filtered);
            // The view model is fetched on the host thread through Run. Its tags are then read
            // directly to confirm that exactly one chip is selected after the tap.
            var vm = (CBOAcademyPageViewModel)PhoneHost.Run(() => Screen.TopPage().BindingContext);
            Assert.Equal("Penjualan", vm.ContentTags.Single(t => t.Selected).Label);

            // Navigated to again, as Prism does on coming back to the page: the tags are reloaded.
            PhoneHost.Run(() => vm.OnNavigatedTo(new Prism.Navigation.NavigationParameters { { CBOAcademyPageViewModel.CONTENT_TYPE, CBOAcademyPageViewModel.TYPE_VIDEO } }));
            PhoneHost.Settle();
            // After the reload only Semua is selected, so the earlier Penjualan choice is not
            // carried over.
            Assert.Equal(new[] { "Semua" }, vm.ContentTags.Where(t => t.Selected).Select(t => t.Label));
            // Exactly one Semua label proves that the reload replaced the chips rather than adding
            // a second set beside the old ones.
            Assert.Single(Screen.Describe().Split('\n'), l => l == "Label: Semua");
        }

        [Fact]
        public void CboAudioListsOnlyItemsWithoutAVideoId()
        {
            var list = Open("CBO Audio");
            Assert.Equal("CBO Audio", Screen.TopPage().Title);
            Assert.Contains("Label: Semua\nLabel: 2", list);
            Assert.Contains("Row: Motivasi Pagi | 07:20\nRow: Melayani Pelanggan | 15:00", list);
            Assert.DoesNotContain("Cara Menjual", list);
        }

        [Fact]
        public void CboAcademyPageWithTheServerUnreachableShowsAnErrorAndStopsBusy()
        {
            LogInAs();
            // Points the API at port 1 on loopback, where no server is expected to listen, so the
            // first request fails.
            Environment.SetEnvironmentVariable("TORVONEX_API", "http://127.0.0.1:1/rest");
            Screen.Push("campaign_page=CBOAcademyPage");
            PhoneHost.Settle();
            // RunUntil polls until a dialog titled KESALAHAN has been recorded or Wait runs out.
            // The checks after it confirm that the page stayed on top and that no busy indicator
            // is left in the description.
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.Dialogs.Any(d => d.Title == "KESALAHAN"), Wait));
            Assert.IsType<CBOAcademyPage>(Screen.TopPage());
            Assert.DoesNotContain("Busy", Screen.Describe());
        }

        [Fact]
        public void CboToolsShowPricesAndAvailabilityFromStock()
        {
            var list = Open("CBO Tools");
            Assert.Contains("Row: Brosur Paket Umrah | Rp 25.000 | Isi 50 lembar brosur A5", list);
            Assert.Contains("Row: Banner Promo Tiket | Rp 150.000 | Banner 1 x 2 meter dengan tiang", list);
            var page = (ContentPage)Screen.TopPage();
            // The page content is a Grid holding a single ListView, and the opacity of each
            // templated cell is collected in list order.
            var opacity = PhoneHost.Run(() => ((Grid)page.Content).Children.OfType<ListView>().Single()
                .TemplatedItems.Select(c => ((ViewCell)c).View.Opacity).ToList());
            // The first tool shows at full opacity and the second is dimmed to 0.5.
            Assert.Equal(new[] { 1.0, 0.5 }, opacity);
        }

        [Fact]
        public void AgendaListsTheAgendas()
        {
            var list = Open("Agenda");
            Assert.Contains("Row: Seminar Sukses Bisnis Travel | 16 May 2030 09:00 | WIB | Hotel Mulia Senayan | Jl. Asia Afrika, Senayan | Jakarta", list);
            Assert.Contains("Row: Pelatihan Agen Baru | 20 Jun 2030 13:00 | WITA", list);
        }

        [Fact]
        public void MotivasiSharesTheCheckedPicturesInOneShare()
        {
            Open("Motivasi");
            var page = (ContentPage)Screen.TopPage();
            PhoneHost.Run(() =>
            {
                // Each tile in the wrap layout is a Grid holding one CheckBox, and the boxes are
                // collected in layout order.
                var boxes = ((RepeatableWrapLayout)((ScrollView)page.Content).Content).Children
                    .Select(c => ((Grid)c).Children.OfType<CheckBox>().Single()).ToList();
                // Indexes 1 and 3 are the second and fourth tiles, which is why the downloads
                // asserted below end in 2.jpg and 4.jpg.
                boxes[1].IsChecked = true;
                boxes[3].IsChecked = true;
            });
            Screen.Tap("Bagikan");
            PhoneHost.Settle();

            var share = PhoneHost.Log.Single(l => l.StartsWith("[share]"));
            // Splitting on ".jpg" gives one more piece than there are occurrences. A share line
            // naming two files splits into three pieces, so 3 - 1 = 2 pictures travel in one
            // share.
            Assert.Equal(2, share.Split(".jpg").Length - 1);
            var downloads = PhoneHost.Log.Where(l => l.StartsWith("[download]")).ToList();
            Assert.Equal(2, downloads.Count);
            Assert.Contains("motivasi/2.jpg", downloads[0]);
            Assert.Contains("motivasi/4.jpg", downloads[1]);
        }

        [Fact]
        public void LeaderProfileOpensFromTheList()
        {
            Open("Leader");
            Screen.Tap("Maya");
            PhoneHost.Settle();
            Assert.IsType<LeaderProfilePage>(Screen.TopPage());
            var profile = Screen.Describe();
            Assert.Contains("Label: Maya Kartika Sari\nLabel: Ibu Rumah Tangga\nLabel: Bandung\nLabel: Platinum", profile);
            Assert.Contains("Berjualan tiket dari rumah", profile);
        }

        [Fact]
        public void BusinessCardShowsTheUser()
        {
            var card = Open("Kartu Nama");
            Assert.Contains("Label: Budi Santoso\nLabel: Agen\nLabel: 081234500101\nLabel: budi@torvonex.example", card);
        }

        [Fact]
        public void EkitTileOpensEkitPage()
        {
            OpenHome();
            // E-Kit is a home tile rather than an academy menu entry, so this test stops at
            // OpenHome instead of using Open.
            Screen.Tap("E-Kit");
            PhoneHost.Settle();
            Assert.IsType<EkitPage>(Screen.TopPage());
            Assert.Equal("E-Kit", Screen.TopPage().Title);
        }
    }
}
