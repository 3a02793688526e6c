/*
 * Tests the hotel flow from the dashboard: searching a city, paging and sorting the results,
 * booking a room against the agent's deposit, the report of past bookings, and the voucher with a
 * service fee. Helpers build on one another: OpenSearchForBandung sets up the form,
 * OpenRoomSelector continues to a room list, and Book finishes a two-night booking. The form's own
 * rules are also checked, together with how the app reacts to an error reply, a stopped server and
 * an unknown report id. Balance and PostToServer come from PhoneTest and read or change the
 * deposit on the test server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Phone;
using Newtonsoft.Json;
using TorvoNex.Models.APIModels.Hotel;
using TorvoNex.Models.Hotel;
using TorvoNex.ViewModels.Hotel;
using TorvoNex.Views;
using TorvoNex.Views.Hotel;
using Xunit;

namespace TorvoNex.Tests
{
    public class HotelTests : PhoneTest
    {
        /// <summary>
        /// The date is formatted without an explicit culture, so it uses the current culture like
        /// the labels being checked.
        /// </summary>
        static string Day(int fromToday) => DateTime.Today.AddDays(fromToday).ToString("ddd, dd MMM yyyy");

        /// <summary>
        /// Fails the test when Settle returns false, and names the step that did not settle.
        /// </summary>
        static void Settled(string action) => Assert.True(PhoneHost.Settle(), action);

        /// <summary>From the dashboard: the hotel form, Bandung as destination and the given nights.</summary>
        static void OpenSearchForBandung(string nights = "1 Malam")
        {
            Screen.Tap("Hotel");
            Settled("search page");
            Screen.Tap("Tujuan");
            // City rows load asynchronously, so the test waits for Bandung before tapping it.
            Assert.True(PhoneHost.RunUntil(() => Screen.Describe().Contains("Row: Bandung"), Wait));
            Screen.Tap("Bandung");
            Settled("city chosen");
            Screen.Type("NightPicker", nights);
        }

        /// <summary>Searches Bandung for two nights and opens Braga Permai's room selector.</summary>
        static void OpenRoomSelector()
        {
            OpenSearchForBandung("2 Malam");
            Screen.Tap("CARI");
            Settled("results");
            Screen.Tap("Braga Permai Hotel");
            Settled("hotel detail");
            Screen.Tap("PILIH KAMAR");
            Settled("room selector");
        }

        static void ChooseRoomAndGuest()
        {
            // The choice "Standard - Double" is given before tapping Kamar 1, so it is ready as
            // the answer when that tap opens the room choice.
            Screen.Alert("Standard - Double");
            Screen.Tap("Kamar 1");
            Settled("room chosen");
            Screen.Type("Nama", "Sari Tamu");
            Screen.Type("No Telepon", "081200001111");
        }

        /// <summary>Books Braga Permai (IDR 450.000 a night) for two nights; ends on the booking's detail.</summary>
        static void Book()
        {
            OpenRoomSelector();
            ChooseRoomAndGuest();
            Screen.Tap("ISSUED");
            // The booking is done only once its detail shows both the member commission and the
            // voucher text.
            Assert.True(PhoneHost.RunUntil(() => Screen.Describe().Contains("KOMISI MEMBER") && Screen.Describe().Contains("VB"), Wait));
        }

        [Fact]
        public void BandungListsItsHotelsPagesSortsAndSearches()
        {
            LogInAs();
            OpenSearchForBandung();
            Screen.Tap("CARI");
            Settled("results");
            // The first page holds five hotels, and a scroll adds the last two. A second scroll
            // keeps seven rows because there is no further page.
            Assert.Equal(5, Rows().Length);
            Assert.StartsWith("Row: Grand Dago Residence", Rows()[0]);
            Assert.Contains("IDR 870.000", Rows()[0]);

            Screen.Scroll();
            Settled("page 2");
            Assert.Equal(7, Rows().Length);
            Screen.Scroll();
            Settled("after the last page");
            Assert.Equal(7, Rows().Length);

            Screen.Alert("Harga Tertinggi");
            Screen.Tap("ic_sort.png");
            Settled("sorted");
            // Choosing a sort reloads from the first page, so the row count drops back to five.
            Assert.Equal(5, Rows().Length);
            Assert.StartsWith("Row: Lembang Hill Resort", Rows()[0]);
            Assert.StartsWith("Row: Grand Dago Residence", Rows()[1]);

            Screen.Type("Cari Hotel...", "grand");
            Screen.Tap("Cari Hotel...");
            Settled("keyword");
            // Substring(5) removes the "Row: " prefix, and the part before the first " | " is the
            // hotel name.
            Assert.Equal(new[] { "Grand Dago Residence", "Grand Asia Afrika Hotel" }, Rows().Select(r => r.Substring(5).Split(" | ")[0]));
            Assert.Empty(PhoneHost.Dialogs.Where(d => d.Kind == "alert"));
        }

        [Fact]
        public void AnEmptyErrorReplyToTheSearchAlerts()
        {
            LogInAs();
            OpenSearchForBandung();
            // The API base is pointed at a path the server answers with a 404 and no body. This is
            // set after the form is ready, so only the search request uses it.
            Environment.SetEnvironmentVariable("TORVONEX_API", GrassApi.GrassApiServer.BaseUrl(Server) + "/gone");
            Screen.Tap("CARI");
            Settled("404 with no body");
            Assert.Empty(PhoneHost.Errors);
            Assert.Equal("KESALAHAN", PhoneHost.Dialogs.Last().Title);
        }

        [Fact]
        public void AFailedNextPageHidesItsSpinnerAndTheNextScrollTriesAgain()
        {
            LogInAs();
            OpenSearchForBandung();
            Screen.Tap("CARI");
            Settled("results");
            Server.StopAsync().Wait();
            Screen.Scroll();
            Settled("page 2 failed");
            // Stopping the server makes the second page fail. Its "Memuat..." spinner must
            // disappear, and the next scroll must request the page again, which raises a second
            // error dialog.
            Assert.DoesNotContain("Memuat...", Screen.Describe());
            Screen.Scroll();
            Settled("page 2 asked again");
            Assert.Equal(2, PhoneHost.Dialogs.Count(d => d.Title == "KESALAHAN"));
        }

        [Fact]
        public void BookingARoomChargesTheDepositAndIsReported()
        {
            LogInAs();
            Book();
            var detail = Screen.Describe();
            Assert.Contains("Braga Permai Hotel", detail);
            Assert.Contains("Label: 2 malam", detail);
            Assert.Contains("Label: IDR 900.000", detail);
            Assert.Contains("Label: Sari Tamu", detail);
            // Two nights at IDR 450.000 give 900.000, taken from the 1.500.000 deposit.
            Assert.Equal(1500000 - 900000, Balance());

            for (int i = 0; i < 4; i++)
                Screen.Back();
            Settled("back on the search page");
            Screen.Tap("History Pembelian");
            Settled("report");
            // The report opens with a popup that must be closed before its rows can be read.
            PhoneHost.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
            Assert.True(PhoneHost.RunUntil(() => Rows().Length == 1, Wait));
            Assert.Contains("Rp900.000 - issued", Rows()[0]);

            Screen.Tap("Braga Permai Hotel");
            Settled("report detail");
            Assert.IsType<HotelReportDetailPage>(MainPageTop());
            // nra 900.000 - 840.000, of which the member gets 40 %.
            Assert.Contains("KOMISI MEMBER\nLabel: IDR 24.000", Screen.Describe());
        }

        /// <summary>
        /// The reported commission is the difference 900.000 − 840.000 = 60.000. The member
        /// receives 40 % of it, which is 24.000.
        /// </summary>
        [Fact]
        public void UnduhVoucherOpensTheReceiptWithTheFee()
        {
            LogInAs();
            Book();
            // "Unduh Voucher" is given as the answer to the choice that Share opens. The fee typed
            // into the modal is added to the receipt link.
            Screen.Alert("Unduh Voucher");
            Screen.Tap("Share");
            Assert.True(PhoneHost.RunUntil(() => Screen.TopPage() is TextInputModal, Wait));
            Screen.Type("InputNum", "5000");
            Screen.Tap("ATUR");
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.OpenedUris.Any(), Wait));

            var uri = PhoneHost.OpenedUris.Single();
            Assert.Matches(@"/hotels/receipt/\d+\?service_fee=5000$", uri);
            using var http = new HttpClient();
            var receipt = http.GetStringAsync(uri).Result;
            Assert.Contains("Braga Permai Hotel", receipt);
            // The receipt is fetched over HTTP from the opened link. Its total is 900.000 plus the
            // 5.000 fee.
            Assert.Contains("Total: IDR 905.000", receipt);
        }

        [Fact]
        public void SearchFormRules()
        {
            LogInAs();
            Screen.Tap("Hotel");
            Settled("search page");
            Screen.Tap("CARI");
            Settled("no city");
            Assert.Equal("Mohon pilih kota tujuan.", LastAlert());
            Assert.IsType<HotelSearchPage>(MainPageTop());

            Screen.Tap("Total Tamu dan Kamar");
            Settled("guest panel");
            Screen.Type("StepperGuest", "2");
            Screen.Type("StepperRoom", "2");
            // BATAL must discard the stepper changes. Both the label and the popup's GuestAdult
            // stay at one adult.
            Screen.Tap("BATAL");
            Settled("cancelled");
            Assert.Contains("Label: 1 Dewasa, 1 Kamar", Screen.Describe());
            Screen.Tap("Total Tamu dan Kamar");
            Settled("guest panel again");
            Assert.Equal(1, PhoneHost.Run(() => ((HotelSearchPageViewModel)MainPageTop().BindingContext).TamuHotelPop.GuestAdult));
            Screen.Type("StepperGuest", "2");
            Screen.Type("StepperGuestChild", "1");
            Screen.Type("StepperRoom", "2");
            Screen.Tap("SELESAI");
            Settled("done");
            Assert.Contains("Label: 2 Dewasa, 1 Anak, 2 Kamar", Screen.Describe());

            Screen.Type("NightPicker", "3 Malam");
            // With three nights the checkout label reads four days from today. Choosing a check-in
            // ten days out moves the checkout to day 13, which is 10 + 3.
            Assert.Contains("Label: " + Day(4), Screen.Describe());
            Screen.Tap("Tanggal Check-in");
            Settled("calendar");
            Screen.Type("Calendar", DateTime.Today.AddDays(10).ToString("yyyy-MM-dd"));
            Settled("check-in chosen");
            Assert.Contains("Label: " + Day(10), Screen.Describe());
            Assert.Contains("Label: " + Day(13), Screen.Describe());

            Screen.Tap("Tujuan");
            Assert.True(PhoneHost.RunUntil(() => Screen.Describe().Contains("Row: Bandung"), Wait));
            // A keyword with no match shows "TIDAK DITEMUKAN". A matching keyword removes that
            // message again.
            Screen.Type("Cari Hotel...", "zzz");
            Assert.Contains("TIDAK DITEMUKAN", Screen.Describe());
            Screen.Type("Cari Hotel...", "band");
            Assert.DoesNotContain("TIDAK DITEMUKAN", Screen.Describe());
        }

        [Fact]
        public void IssuedNeedsEveryRoomAndEnoughDeposit()
        {
            LogInAs();
            OpenRoomSelector();
            // Without a room, ISSUED alerts and charges nothing, so the balance stays at
            // 1.500.000.
            Screen.Tap("ISSUED");
            Settled("no room");
            Assert.Equal("Mohon pilih kamar untuk Kamar 1.", LastAlert());
            Assert.Equal(1500000, Balance());

            // The server's deposit is lowered by 1.000.000 to 500.000. That is below the 900.000
            // total, so the booking is refused and the page and balance stay as they are.
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":-1000000}");
            ChooseRoomAndGuest();
            Assert.Contains("Label: IDR 900.000", Screen.Describe());
            Screen.Tap("ISSUED");
            Settled("low deposit");
            Assert.Equal("Saldo tidak mencukupi", LastAlert());
            Assert.IsType<HotelRoomSelectorPage>(MainPageTop());
            Assert.Equal(500000, Balance());
        }

        [Fact]
        public void BookingQueryAddPropKeepsTheAddedKeysAndTheTitle()
        {
            var query = new HotelBookingQuery { Destination = "BDO", TitleIndex = 1 };
            var one = query.AddProp("promo", "HEMAT");
            var two = query.AddProp(new Dictionary<string, string> { ["promo"] = "HEMAT", ["note"] = "lantai atas" });
            Assert.Contains("\"promo\":\"HEMAT\"", JsonConvert.SerializeObject(one));
            Assert.Contains("\"note\":\"lantai atas\"", JsonConvert.SerializeObject(two));
            // TitleIndex 1 maps to "MRS" in both overloads, and each result carries the keys that
            // were added.
            Assert.Equal(new[] { "MRS", "MRS" }, new[] { one.GuestTitle, two.GuestTitle });
        }

        [Fact]
        public void UnknownReportIdOrAGoneServerAlertsAndGoesBack()
        {
            LogInAs();
            Screen.Tap("Laporan");
            Screen.Tap("Hotel");
            Settled("report");
            PhoneHost.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
            var report = MainPageTop();
            Assert.Contains("TIDAK ADA DATA", Screen.Describe());

            // The command is executed directly with an id the report does not contain. The app
            // must alert and stay on the report.
            PhoneHost.Run(() => ((HotelReportPageViewModel)report.BindingContext).OnTransClicked.Execute(new HotelReportDetail { Id = 999 }));
            Settled("unknown id");
            Assert.Equal("Transaksi tidak ditemukan", LastAlert());
            Assert.Same(report, MainPageTop());

            // With the server stopped, the same command must not raise an app error and must not
            // leave the report.
            Server.StopAsync().Wait();
            PhoneHost.Run(() => ((HotelReportPageViewModel)report.BindingContext).OnTransClicked.Execute(new HotelReportDetail { Id = 999 }));
            Settled("no server");
            Assert.Empty(PhoneHost.Errors);
            Assert.Same(report, MainPageTop());
        }
    }
}
