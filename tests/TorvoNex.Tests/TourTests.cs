/*
 * UI tests for the tour catalogue. They cover the list with prices, durations, seats and payment
 * type; the detail page with share and PDF; and the purchase form, which computes the minimum DP
 * and the total from the pax count. Buy opens a tour from the list, taps BELI and picks the pax
 * count by typing the picker item's text. Amounts use dots as thousands separators.
 */
using System.Linq;
using Phone;
using TorvoNex.Views.Tours;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class TourTests : PhoneTest
    {
        static void OpenTours()
        {
            LogInAs();
            Screen.Push("campaign_page=TourMainPage");
            PhoneHost.Settle();
        }

        static void OpenTour(string name)
        {
            OpenTours();
            Screen.Tap(name);
            PhoneHost.Settle();
        }

        static void Buy(string name, string pax)
        {
            OpenTour(name);
            Screen.Tap("BELI");
            PhoneHost.Settle();
            Screen.Type("PaxCount", pax);
            PhoneHost.Settle();
        }

        [Fact]
        public void ListDetailAndPurchaseFormOfAValidTour()
        {
            OpenTours();
            var list = Screen.Describe();
            Assert.IsType<TourMainPage>(Screen.TopPage());
            Assert.Contains("Row: Jepang Musim Sakura 7 Hari | IDR 18.750.000/pax | 7 hari | 4 tersedia | BISA DICICIL", list);
            Assert.Contains("Umrah Reguler 9 Hari | IDR 28.500.000/pax | UMRAH | 9 hari", list);
            Assert.Contains("Bali Lombok 4 Hari | IDR 4.250.000/pax | 4 hari | 12 tersedia | BAYAR PENUH", list);
            // The list must leave out the Korea tour.
            Assert.DoesNotContain("Korea", list);

            Screen.Tap("Jepang Musim Sakura");
            PhoneHost.Settle();
            Assert.IsType<TourDetailPage>(Screen.TopPage());
            Assert.Contains("Berlaku sampai dengan: 15 Jan 2040", Screen.Describe());

            Screen.Tap("BELI");
            PhoneHost.Settle();
            Screen.Type("PaxCount", "2 pax");
            PhoneHost.Settle();
            var form = Screen.Describe();
            // For 2 pax at IDR 18.750.000 the total is 37.500.000. The minimum DP of 10.000.000 is
            // also prefilled into the DP entry.
            Assert.Contains("Minimal DP adalah IDR 10.000.000 untuk 2 pax", form);
            Assert.Contains("Entry[Masukan DP]: 10.000.000", form);
            Assert.Contains("Label: IDR 37.500.000", form);
        }

        [Fact]
        public void ShareSendsEveryPhotoAndThePdfButtonOpensThePdf()
        {
            OpenTour("Umrah Reguler");
            Screen.Tap("Share");
            PhoneHost.Settle();
            var share = PhoneHost.Log.Single(l => l.StartsWith("[share]"));
            // Splitting on ".jpg" yields one more piece than there are matches, so 2 means two
            // photos, followed by the tour's name and price text.
            Assert.Equal(2, share.Split(".jpg").Length - 1);
            Assert.EndsWith("Umrah Reguler 9 Hari IDR 28.500.000/pax", share);

            Screen.Tap("PdfButton");
            PhoneHost.Settle();
            // The PDF button opens the tour's PDF address.
            Assert.Contains("https://img.torvonex.example/tours/umrah-reguler-9-hari.pdf", PhoneHost.OpenedUris);
        }

        [Fact]
        public void PercentDpAndPaxChoicesUpToTheSeatsLeft()
        {
            Buy("Umrah Reguler", "1 pax");
            // Umrah's minimum DP is a share of the price: 7.125.000 is 25% of 28.500.000 for one
            // pax.
            Assert.Contains("Minimal DP adalah IDR 7.125.000 untuk 1 pax", Screen.Describe());
            Screen.Type("Masukan DP", "8.000.000");
            PhoneHost.Settle();
            // A DP above the minimum is kept as typed.
            Assert.Contains("Entry[Masukan DP]: 8.000.000", Screen.Describe());

            var page = (TourIssuedPage)Screen.TopPage();
            // The picker is found by name through PhoneHost.Run and must offer 20 choices, the
            // last being "20 pax".
            var items = PhoneHost.Run(() => page.FindByName<Picker>("PaxCount").Items.ToList());
            Assert.Equal(20, items.Count);
            Assert.Equal("20 pax", items.Last());
        }

        [Fact]
        public void FullPaymentTourShowsTheTotalAndNoDp()
        {
            Buy("Bali Lombok", "3 pax");
            var form = Screen.Describe();
            Assert.Contains("Total yang harus dibayar", form);
            // A full-payment tour shows only the total, 3 × 4.250.000 = 12.750.000, and no DP
            // entry.
            Assert.Contains("Label: IDR 12.750.000", form);
            Assert.DoesNotContain("Masukan DP", form);
            Assert.DoesNotContain("Minimal DP", form);
        }

        [Fact]
        public void ExpiredSessionShowsTheServersMessageOnTheList()
        {
            LogInAs();
            // The stub expires budi's session after login. The list request then shows the
            // server's expiry message, stays on TourMainPage and shows the empty state.
            PostToServer("/_stub/expire", "{\"username\":\"budi\"}");
            Screen.Push("campaign_page=TourMainPage");
            PhoneHost.Settle();
            Assert.IsType<TourMainPage>(Screen.TopPage());
            Assert.Equal("Sesi anda telah kadaluarsa, silakan login kembali", LastAlert());
            Assert.Contains("TIDAK ADA DATA", Screen.Describe());
        }
    }
}
