/*
 * Drives the train booking screens end to end on a simulated phone, tapping and typing by visible
 * labels and then checking the described screen text, the top page's view model, the balance and
 * the receipt the server returns. Every test starts from OpenTrainSearch. The helpers below follow
 * booking order: search and pick a train, fill the traveller, choose a seat, then tap ISSUED. The
 * expected fares, stations and seats are fixed by the data the test server returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using GrassApi;
using Newtonsoft.Json;
using Phone;
using Rg.Plugins.Popup.Services;
using TorvoNex.Services;
using TorvoNex.ViewModels;
using TorvoNex.ViewModels.Train;
using TorvoNex.Views.Train;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class TrainTests : PhoneTest
    {
        /// <summary>
        /// One client is shared by all tests and is only used to download the receipt text.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();

        /// <summary>Logs in, opens "Kereta" on the home tab and closes the search page's tutorial.</summary>
        static TrainSearchPageViewModel OpenTrainSearch()
        {
            // The steps must run in this order: log in, open the search page, wait until it is on
            // top, and only then clear its popups, because popping earlier would find no tutorial
            // to close.
            LogInAs();
            Tap("Kereta");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is TrainSearchPage, Wait));
            PhoneHost.Run(() => PopupNavigation.Instance.PopAllAsync());
            return PhoneHost.Run(() => (TrainSearchPageViewModel)MainPageTop().BindingContext);
        }

        /// <summary>
        /// The cast throws if the top page's view model is not a T, so callers first wait for the
        /// expected page, for example with a Shows assertion.
        /// </summary>
        static T Top<T>() => PhoneHost.Run(() => (T)MainPageTop().BindingContext);

        /// <summary>Searches and takes the first row showing this text.</summary>
        static void SearchAndPick(string row)
        {
            Tap("CARI");
            // Checking that the row is shown before tapping it makes the test fail here, and not
            // later at Tap, when the search returns no such train.
            Assert.True(Shows(row));
            Tap(row);
        }

        /// <summary>
        /// The name is typed in mixed case, while the ticket later shows it in capitals as "BUDI
        /// SANTOSO".
        /// </summary>
        static void FillAdult()
        {
            Tap("Dewasa 1");
            Screen.Type("Nama Lengkap", "Budi Santoso");
            Screen.Type("Nomor Tanda Pengenal", "3171234567890001");
            Screen.Type("Nomor Telepon", "081234500101");
            Tap("SIMPAN");
        }

        static void ChooseSeat(string seat)
        {
            Tap("PILIH KURSI");
            // The seat map must be showing the seat's label before the seat is tapped.
            Assert.True(Shows("Label: " + seat));
            Tap(seat);
            Tap("SELESAI");
        }

        [Fact]
        public void SearchShowsTheFaresToTheChosenStation()
        {
            OpenTrainSearch();
            Tap("Bandung");
            Screen.Type("Cari Stasiun", "Yogya");
            Tap("Yogyakarta");
            Tap("CARI");

            Assert.True(Shows("TAKSAKA"));
            var screen = Screen.Describe();
            // Each result row is described as its fields joined by " | ": times, stations,
            // duration, class, train, fare and availability.
            Assert.Contains("Row: 20:45 | Gambir | 04:05 | Yogyakarta | 7j20m | EKS | TAKSAKA | IDR 400.000 | TERSEDIA", screen);
            Assert.Contains("BIS | TAKSAKA | IDR 280.000 | HABIS", screen);
            // A one-way search sends no return date.
            Assert.DoesNotContain("tgl_ret", JsonConvert.SerializeObject(Top<TrainSearchResultViewModel>().SearchQueryBak));
            // A sold-out fare cannot be chosen.
            Tap("HABIS");
            // The result page stays on top, so tapping the sold-out fare opened no booking page.
            Assert.IsType<TrainSearchResult>(MainPageTop());
        }

        [Fact]
        public void BookAndIssueShowsThePnrNameAndSeatAndLowersTheBalance()
        {
            OpenTrainSearch();
            SearchAndPick("ARGO PARAHYANGAN");
            FillAdult();
            ChooseSeat("3C");
            Tap("ISSUED");

            Assert.True(Shows("Kursi: EKS-1-3C"));
            var pnr = Top<TrainTicketDetailPageViewModel>().DepartBooking.Pnr;
            Assert.Equal(6, pnr.Length);
            Assert.Contains("Label: " + pnr, Screen.Describe());
            Assert.Contains("Label: BUDI SANTOSO", Screen.Describe());
            // The balance starts at 1,500,000 and this fare is 157,500, which leaves 1,342,500.
            Assert.Equal(1500000 - 157500, Balance());
        }

        [Fact]
        public void ReportRowOpensItsTicketAndItsReceipt()
        {
            OpenTrainSearch();
            SearchAndPick("ARGO PARAHYANGAN");
            FillAdult();
            Tap("ISSUED");
            // No seat was chosen here, so the ticket shows seat 1A.
            Assert.True(Shows("Kursi: EKS-1-1A"));
            // Three back presses, each followed by a settle, return to the home tab, where the
            // purchase history is reached.
            for (int i = 0; i < 3; i++)
            {
                Screen.Back();
                PhoneHost.Settle();
            }

            Tap("History Pembelian");
            PhoneHost.Run(() => PopupNavigation.Instance.PopAllAsync());
            Assert.True(Shows("Jakarta → Bandung"));
            Tap("Jakarta → Bandung");
            Assert.True(Shows("Kursi: EKS-1-1A"));

            Screen.Tap("UNDUH TIKET");
            // The service fee is typed into a field that only appears after the download tap, so
            // the test waits for it.
            Assert.True(PhoneHost.RunUntil(() => Screen.HasField("InputNum"), Wait));
            Screen.Type("InputNum", "5000");
            Tap("ATUR");
            // The receipt address is the server base without its "/rest" part, followed by the
            // receipt path with the service fee as a query value.
            var receipt = GrassApiServer.BaseUrl(Server).Replace("/rest", "") + "/trains/receipt/1?service_fee=5000";
            Assert.Equal(receipt, PhoneHost.OpenedUris.Last());
            var text = Http.GetStringAsync(receipt).Result;
            Assert.Contains("Budi Santoso (adt) Kursi EKS-1-1A", text);
            // The total is the fare plus the fee: 157,500 + 5,000 = 162,500.
            Assert.Contains("Total: Rp 162.500", text);

            Tap("BAGIKAN");
            Assert.Contains(PhoneHost.Log, line => line.StartsWith("[share]"));
        }

        [Fact]
        public void RoundTripBooksBothLegsAndTheReturnCardShowsTheReturnSeats()
        {
            OpenTrainSearch();
            // Typing "on" into this field turns on the return leg, so picking a train leads to the
            // return search.
            Screen.Type("tutpulangpergi", "on");
            SearchAndPick("ARGO PARAHYANGAN");
            Assert.True(Shows("Page: Pencarian Pulang"));
            Assert.True(Shows("08:30 | Bandung"));
            Tap("ARGO PARAHYANGAN");
            // The total shown covers both legs: 157,500 × 2 = 315,000.
            Assert.True(Shows("IDR 315.000"));
            FillAdult();
            ChooseSeat("3C");
            Tap("ISSUED");

            // Both seats appear on one screen: 1A, the seat given when none is chosen, and 3C, the
            // seat picked with ChooseSeat.
            Assert.True(Shows("Kursi: EKS-1-1A"));
            var screen = Screen.Describe();
            Assert.Contains("Kursi: EKS-1-3C", screen);
            // One booking code is shown for each leg.
            Assert.Equal(2, Regex.Matches(screen, "Booking Code").Count);
            Assert.Equal(1500000 - 315000, Balance());
        }

        [Fact]
        public void TravellerFormAlertsItsFieldsInOrder()
        {
            OpenTrainSearch();
            Tap("1 Dewasa, 0 Anak, 0 Bayi");
            Screen.Type("StepperChild", "1");
            Screen.Type("StepperBaby", "1");
            Tap("SELESAI");
            SearchAndPick("ARGO PARAHYANGAN");
            var codes = new List<int>();
            // Every "formalert" code the traveller form sends is recorded in order, with the list
            // itself as the subscriber.
            PhoneHost.Run(() => MessagingCenter.Subscribe<TrainTravelerFillerViewModel, int>(codes, "formalert", (s, code) => codes.Add(code)));
            // The birthday is set straight on the view model rather than through a date picker.
            void Birthday(DateTime date) => PhoneHost.Run(() => ((TrainTravelerFillerViewModel)Screen.TopPage().BindingContext).CurrentTraveler.Birthday = date);

            Tap("Dewasa 1");
            Tap("SIMPAN");
            Screen.Type("Nama Lengkap", "B");
            Tap("SIMPAN");
            Screen.Type("Nama Lengkap", "Budi Santoso");
            Tap("SIMPAN");
            Screen.Type("Nomor Tanda Pengenal", "3171234567890001");
            Tap("SIMPAN");
            Screen.Type("Nomor Telepon", "0812");
            Tap("SIMPAN");
            Screen.Type("Nomor Telepon", "081234500101");
            Tap("SIMPAN");
            // Trace: empty form 1, name "B" 1, full name without an ID 2, ID without a phone 3,
            // short phone 3. The valid phone then saves and sends no code.
            Assert.Equal(new[] { 1, 1, 2, 3, 3 }, codes);
            Assert.True(Shows("Label: Budi Santoso"));

            Tap("Anak 1");
            Screen.Type("Nama Lengkap", "Sari");
            // A 12-year-old child is refused and an 11-year-old is accepted.
            Birthday(DateTime.Now.AddYears(-12));
            Tap("SIMPAN");
            Birthday(DateTime.Now.AddYears(-11));
            Tap("SIMPAN");
            Assert.Contains("Label: Sari", Screen.Describe());
            Tap("Bayi 1");
            Screen.Type("Nama Lengkap", "Dewi");
            Birthday(DateTime.Now.AddMonths(-24));
            Tap("SIMPAN");
            // The child at 12 and the infant at 24 months each add code 4.
            Assert.Equal(new[] { 1, 1, 2, 3, 3, 4, 4 }, codes);
        }

        [Fact]
        public void UnfilledTravellerLowBalanceAndTakenSeatAreRefused()
        {
            OpenTrainSearch();
            SearchAndPick("ARGO PARAHYANGAN");
            Tap("ISSUED");
            Assert.True(Alerted("Mohon lengkapi data semua penumpang"));

            FillAdult();
            ChooseSeat("3C");
            // 1,500,000 − 1,400,000 leaves 100,000, which is below the 157,500 fare.
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":-1400000}");
            Tap("ISSUED");
            Assert.True(Alerted("Saldo tidak mencukupi"));
            // The refused issue did not take any money.
            Assert.Equal(100000, Balance());

            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":1400000}");
            Tap("ISSUED");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is TrainTicketDetailPage, Wait));
            // Going back and issuing the same booking again tries the seat that was just sold.
            Screen.Back();
            PhoneHost.Settle();
            Tap("ISSUED");
            Assert.True(Alerted("Kursi EKS-1-3C sudah terisi"));
            // The refused second issue took nothing more, so only one fare was charged.
            Assert.Equal(1500000 - 157500, Balance());
        }

        [Fact]
        public void SearchFormTakesTheStationAndDateSentBack()
        {
            var form = OpenTrainSearch();
            // Swapped, the upper field holds the destination station, the trip's origin.
            Tap("SwitchButtonIcon");
            Tap("Dari");
            Assert.True(Shows("Pilih Stasiun Keberangkatan"));
            Tap("Yogyakarta");
            // After the swap, the station picked under "Dari" becomes DestStation, and the search
            // query later sends it as Org.
            Assert.Equal("YK", form.DestStation.StationCode);
            Assert.Equal("GMR", form.FromStation.StationCode);

            var day = DateTime.Today.AddDays(10);
            // The date label is tapped by its text, formatted on the host in the same way as the
            // page.
            Tap(PhoneHost.Run(() => form.DeptDate.ToString("ddd, dd MMM yyyy")));
            Screen.Type("Calendar", day.ToString("yyyy-MM-dd"));
            PhoneHost.Settle();
            Assert.Equal(day, form.DeptDate.Date);

            Tap("CARI");
            Assert.True(Shows("TAKSAKA"));
            var query = Top<TrainSearchResultViewModel>().SearchQueryBak;
            // The tuple compares origin, destination and the departure date's day in one
            // assertion.
            Assert.Equal(("YK", "GMR", day), (query.Org, query.Des, query.TglDep.Date));
        }
    }
}
