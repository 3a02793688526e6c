/*
 * Opens the flight report after login and checks its rows, their expansion, and the transaction
 * detail with its issue, cancel, receipt and screenshot actions, all against the seeded flights.
 * OpenReport closes the tour popup and waits for rows. OpenDetail expands a row and taps DETAIL.
 * Answer sets a dialog's answer before tapping the button that raises the dialog. Balance checks
 * show which actions charge the deposit.
 */
using System;
using System.Linq;
using System.Net.Http;
using Phone;
using TorvoNex.Views;
using TorvoNex.Views.Flight;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    /// <summary>
    /// budi's seeded flights: JTKWRB a round-trip booking (2 h left, IDR 1.300.000), QGMKQA an issued
    /// one-way (yesterday), GAZRTD an expired booking (two days ago), QGHWPA 20 days old; siti's GASNQE.
    /// </summary>
    public class FlightReportTests : PhoneTest
    {
        /// <summary>Laporan, Pesawat, its tour closed, once the rows are in.</summary>
        static void OpenReport()
        {
            LogInAs();
            Screen.Tap("Laporan");
            Screen.Tap("Pesawat");
            PhoneHost.Settle();
            PhoneHost.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
            // Waiting for a row line means the list has loaded before the tests read it.
            Assert.True(Shows("Row: "));
        }

        /// <summary>From the report: the row's DETAIL, once the transaction is loaded.</summary>
        static void OpenDetail(string pnr)
        {
            Screen.Tap(pnr);
            PhoneHost.Settle();
            Screen.Tap("DETAIL");
            // The booking code line signals that the transaction detail has loaded.
            Assert.True(Shows("Kode Booking: " + pnr));
            PhoneHost.Settle();
        }

        static void Answer(string button, string answer)
        {
            Screen.Alert(answer);
            Screen.Tap(button);
            PhoneHost.Settle();
        }

        [Fact]
        public void ReportListsTheUsersLastWeekRowsNewestFirst()
        {
            OpenReport();
            var rows = Rows();
            // Only three rows appear: the 20-day-old flight falls outside the last week, and the
            // other user's flight is not listed.
            Assert.Equal(3, rows.Length);
            // The booking row carries a countdown from its 2 h time limit, shown as 1jam 59mnt.
            Assert.Contains("JTKWRB | BOOKING 1jam 59mnt | IDR 1.300.000", rows[0]);
            Assert.Contains("QGMKQA | ISSUED | IDR 720.000", rows[1]);
            Assert.Contains("GAZRTD | BOOKING | IDR 1.150.000", rows[2]);

            Screen.Tap("JTKWRB");
            PhoneHost.Settle();
            // Tapping a row expands it in place with the commission, and for a live booking adds
            // an ISSUED NOW button.
            Assert.Contains("JTKWRB | BOOKING 1jam 59mnt | IDR 1.300.000 | KOMISI | 35.000", Rows()[0]);
            Assert.Contains("Label: ISSUED NOW", Screen.Describe());
        }

        [Fact]
        public void DetailShowsLegsBuyerAndPassengers()
        {
            OpenReport();
            Screen.Tap("JTKWRB");
            PhoneHost.Settle();
            Screen.Tap("ISSUED NOW");
            // ISSUED NOW opens the detail, and the return flight label confirms that both legs
            // have loaded.
            Assert.True(Shows("Label: JT693"));
            var screen = Screen.Describe();
            foreach (var text in new[] { "Label: PERJALANAN PERGI", "Label: JT692", "Label: PERJALANAN PULANG", "Label: IDR 1.300.000",
                "Label: KOMISI\nLabel: 35.000", "Label: Budi Santoso", "Label: MR Agus Salim", "Label: STATUS\nLabel: BOOKING",
                "Label: TIME LIMIT", "Button: ISSUED", "Button: CANCEL" })
                Assert.Contains(text, screen);
        }

        [Fact]
        public void IssuedChargesTheDeposit()
        {
            OpenReport();
            OpenDetail("JTKWRB");
            Answer("ISSUED", "Ya");
            Assert.True(Shows("Label: ISSUED"));
            Assert.Equal("Tiket berhasil diterbitkan", LastAlert());
            // Issuing charges the fare: 1.500.000 - 1.300.000 = 200.000. The time limit disappears
            // with the status change.
            Assert.Equal(1500000 - 1300000, Balance());
            Assert.DoesNotContain("TIME LIMIT", Screen.Describe());
        }

        [Fact]
        public void CancelMakesTheBookingCancel()
        {
            OpenReport();
            OpenDetail("JTKWRB");
            Answer("CANCEL", "Ya");
            Assert.True(Shows("Label: CANCEL"));
            Assert.Equal("Booking berhasil dibatalkan", LastAlert());
            Assert.DoesNotContain("Button: ISSUED", Screen.Describe());
            // Cancelling removes the ISSUED button and leaves the balance untouched.
            Assert.Equal(1500000, Balance());
        }

        [Fact]
        public void UnduhTiketOpensTheReceiptWithFareAndFee()
        {
            OpenReport();
            OpenDetail("JTKWRB");
            Screen.Alert("Unduh Tiket");
            Screen.Tap("Share");
            Assert.True(PhoneHost.RunUntil(() => Screen.TopPage() is TextInputModal, Wait));
            // The fee typed into the modal is passed in the receipt address as service_fee.
            Screen.Type("InputNum", "15000");
            Screen.Tap("ATUR");
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.OpenedUris.Any(), Wait));

            var uri = PhoneHost.OpenedUris.Single();
            Assert.EndsWith("/airlines/receipt/5?service_fee=15000", uri);
            using var http = new HttpClient();
            // The receipt is fetched from the stub server directly. Its total adds the fee to the
            // fare: 1.300.000 + 15.000 = 1.315.000.
            var receipt = http.GetStringAsync(uri).Result;
            foreach (var text in new[] { "JTKWRB", "JT692", "JT693", "MR Agus Salim", "Harga: IDR 1.300.000", "Biaya layanan: IDR 15.000", "Total: IDR 1.315.000" })
                Assert.Contains(text, receipt);
        }

        [Fact]
        public void BagikanScreenshotSharesAPicture()
        {
            OpenReport();
            OpenDetail("QGMKQA");
            Screen.Alert("Bagikan Screenshot");
            Screen.Tap("Share");
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.Log.Any(l => l.StartsWith("[share]") && l.EndsWith("flight_receipt.png Laporan Transaksi Pesawat")), Wait));
        }

        [Fact]
        public void ANewDariReloadsAfterThePauseDroppingOlderRows()
        {
            OpenReport();
            // The first DatePicker is the start date. Moving it to yesterday drops the booking
            // from two days ago, but only after the pause, so the row is still shown right after
            // the change.
            PhoneHost.Run(() => Tree(MainPageTop()).OfType<DatePicker>().First().Date = DateTime.Today.AddDays(-1));
            Assert.Contains("GAZRTD", Screen.Describe());
            Assert.True(PhoneHost.RunUntil(() => !Screen.Describe().Contains("GAZRTD"), Wait));
            Assert.Contains("JTKWRB", Rows()[0]);
        }

        [Fact]
        public void ExpiredBookingHasNoIssuedNowTimeLimitOrActions()
        {
            OpenReport();
            Screen.Tap("GAZRTD");
            PhoneHost.Settle();
            // An expired booking's row expands to DETAIL alone, with no ISSUED NOW.
            Assert.Contains("Label: DETAIL", Screen.Describe());
            Assert.DoesNotContain("ISSUED NOW", Screen.Describe());

            Screen.Tap("DETAIL");
            Assert.True(Shows("Kode Booking: GAZRTD"));
            PhoneHost.Settle();
            var screen = Screen.Describe();
            Assert.Contains("Label: BOOKING", screen);
            Assert.DoesNotContain("TIME LIMIT", screen);
            Assert.DoesNotContain("Button:", screen);
        }

        [Fact]
        public void ShortDepositIsRefusedKeepingStatusAndBalance()
        {
            // The balance is cut to 500.000 before the report opens, which is below the 1.300.000
            // fare.
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":-1000000}");
            OpenReport();
            OpenDetail("JTKWRB");
            Answer("ISSUED", "Ya");
            Assert.True(PhoneHost.RunUntil(() => LastAlert() == "Saldo tidak mencukupi", Wait));
            PhoneHost.Settle();
            // The refused issue leaves the booking status and its ISSUED button in place.
            Assert.Contains("Label: BOOKING", Screen.Describe());
            Assert.Contains("Button: ISSUED", Screen.Describe());
            Assert.Equal(500000, Balance());
        }

        [Fact]
        public void OneWayHasNoReturnSection()
        {
            OpenReport();
            OpenDetail("QGMKQA");
            var screen = Screen.Describe();
            Assert.Contains("PERJALANAN PERGI", screen);
            Assert.DoesNotContain("PERJALANAN PULANG", screen);
            Assert.Contains("Label: ISSUED", screen);
        }
    }
}
