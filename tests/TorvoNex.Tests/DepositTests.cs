/*
 * Exercises the deposit tab against the stub server: requesting a top-up, listing and cancelling
 * top-up tickets, validating the top-up form, filtering by date and listing balance mutations. The
 * helpers chain in order, each starting where the previous one stopped: OpenDepositTab,
 * OpenTopupForm, Submit, then OpenDataTopup to back out of the detail page. Dialog answers are set
 * with Screen.Alert before the tap that raises the dialog, and the dialogs shown are read back
 * from PhoneHost.Dialogs and LastAlert.
 */
using System;
using System.Linq;
using Phone;
using TorvoNex.Views.Deposite;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class DepositTests : PhoneTest
    {
        /// <summary>Logs in and opens the Deposit tab with its tour closed.</summary>
        static void OpenDepositTab()
        {
            LogInAs();
            Screen.Tap("Deposit");
            PhoneHost.Settle();
            // PopAllAsync dismisses the popups over the tab, such as the tour, so that later taps
            // reach the tab itself.
            PhoneHost.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
        }

        /// <summary>From the Deposit tab: Topup, once its bank accounts are loaded.</summary>
        static void OpenTopupForm()
        {
            Screen.Tap("Topup");
            // The form counts as ready only once some Picker in the page tree has items, meaning
            // the bank accounts have loaded.
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.Run(() => Tree(MainPageTop()).OfType<Picker>().Any(p => p.Items.Count > 0)), Wait));
        }

        /// <summary>On the top-up form: the fields filled, LANJUTKAN, Ya.</summary>
        static void Submit(string bank, string nominal)
        {
            // A null bank leaves the account picker untouched, and the no-account test relies on
            // this.
            if (bank != null) Screen.Type("Pilih Rekening", bank);
            Screen.Type("Nominal", nominal);
            // The Ya answer is set before LANJUTKAN is tapped, because the confirmation appears
            // during that tap.
            Screen.Alert("Ya");
            Screen.Tap("LANJUTKAN");
            PhoneHost.Settle();
        }

        static void RequestTopup(string bank, string nominal)
        {
            OpenTopupForm();
            Submit(bank, nominal);
        }

        /// <summary>From the top-up detail back to the tab, then Data Topup until its row shows.</summary>
        static void OpenDataTopup(string rowText)
        {
            Screen.Back();
            Screen.Back();
            Screen.Tap("Data Topup");
            Assert.True(Shows(rowText));
        }

        [Fact]
        public void TopupRequestShowsTheTransferWithItsCodeAndBank()
        {
            OpenDepositTab();
            RequestTopup("BCA", "150000");

            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is TopupDetailPage, Wait));
            var screen = Screen.Describe();
            Assert.Matches(@"Topup Rp150\.000 \+ kode unik \d{3}", screen);
            // The unique code is read back from the screen and used to rebuild the expected total.
            // With code 123, 150000 + 123 formatted with "#,0" gives "150,123", and swapping the
            // comma for a dot yields "IDR 150.123".
            var code = int.Parse(System.Text.RegularExpressions.Regex.Match(screen, @"kode unik (\d+)").Groups[1].Value);
            Assert.Contains($"IDR {150000 + code:#,0}".Replace(',', '.'), screen);
            Assert.Contains("BCA", screen);
            Assert.Contains("6500-123-131", screen);
            Assert.Contains("waiting-transfer", screen);
        }

        [Fact]
        public void DataTopupListsTheTicketOpensItsDetailAndCancelsIt()
        {
            OpenDepositTab();
            RequestTopup("BNI", "200000");
            OpenDataTopup("waiting-transfer");

            Screen.Alert("Detail");
            Screen.Tap("Request Rp200.000");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is TopupDetailPage, Wait));
            Assert.Contains("39-1010-2010", Screen.Describe());
            Screen.Back();
            PhoneHost.Settle();

            // Batalkan Ticket answers the options dialog and Ya answers the confirmation that
            // follows. Both answers are set before the row is tapped.
            Screen.Alert("Batalkan Ticket");
            Screen.Alert("Ya");
            Screen.Tap("Request Rp200.000");
            Assert.True(Shows("| cancel |"));

            // A cancelled ticket is refused on the phone: no confirmation, no request.
            int shown = PhoneHost.Dialogs.Count;
            Screen.Alert("Batalkan Ticket");
            Screen.Tap("Request Rp200.000");
            PhoneHost.Settle();
            // Only the options dialog and the CANCEL TOPUP message appear after the count taken
            // above. With no confirmation between them, the refusal comes without asking.
            Assert.Equal(new[] { "Opsi", "CANCEL TOPUP" }, PhoneHost.Dialogs.Skip(shown).Select(d => d.Title));
            Assert.Equal("Topup sudah dibatalkan", LastAlert());
        }

        [Fact]
        public void CancellingAnAcceptedTicketShowsTheServersRefusal()
        {
            OpenDepositTab();
            RequestTopup("BCA", "100000");
            // Ticket 1 is the one just requested; the stub marks it accepted on the server, so the
            // phone's cancel reaches a server that refuses it.
            PostToServer("/_stub/topup/accept", "{\"ticket_id\":1}");
            OpenDataTopup("accepted");

            Screen.Alert("Batalkan Ticket");
            Screen.Alert("Ya");
            Screen.Tap("Request Rp100.000");
            Assert.True(PhoneHost.RunUntil(() => LastAlert()?.StartsWith("Gagal cancel") == true, Wait));
            Assert.Contains("Tiket tidak dapat dibatalkan", LastAlert());
        }

        [Fact]
        public void TopupFormRefusesABadAmountOrNoAccountWithoutARequest()
        {
            OpenDepositTab();
            OpenTopupForm();
            Submit("BCA", "99999");
            Assert.Equal("Minimal Topup adalah Rp100.000", LastAlert());
            // A twenty-digit amount is refused as invalid, not as below the minimum.
            Submit("BCA", "99999999999999999999");
            Assert.Equal("Nominal yang Anda masukan tidak valid", LastAlert());
            Submit("BCA", "100.000");
            // Skip(2) passes over the two earlier alerts. Exactly one further dialog, the
            // invalid-amount message, shows that an amount containing a dot is rejected outright.
            Assert.Equal("Nominal yang Anda masukan tidak valid", Assert.Single(PhoneHost.Dialogs.Skip(2)).Message);
            Screen.Back();
            PhoneHost.Settle();
            RequestTopup(null, "100000");
            // A fresh form with the bank left unset must ask for the destination account.
            Assert.Equal("Pilih Rekening Tujuan", LastAlert());

            Assert.DoesNotContain(PhoneHost.Dialogs, d => d.Title == "KONFIRMASI");
            // Accepting ticket 1 fails on the stub, confirming that none of the refused
            // submissions created a ticket.
            Assert.ThrowsAny<Exception>(() => PostToServer("/_stub/topup/accept", "{\"ticket_id\":1}"));
        }

        [Fact]
        public void DataTopupFollowsTheDateRange()
        {
            OpenDepositTab();
            RequestTopup("BCA", "150000");
            OpenDataTopup("waiting-transfer");

            // The end date moved to yesterday leaves today's ticket out, after the 3 s pause.
            PhoneHost.Run(() => Tree(MainPageTop()).OfType<DatePicker>().Last().Date = DateTime.Today.AddDays(-1));
            Assert.True(Shows("List: empty"));
        }

        [Fact]
        public void HistoryRowWithoutANoteShowsDots()
        {
            var row = new TorvoNex.Models.APIModels.Deposite.DepositHistory();
            Assert.Equal("...", row.Type);
            Assert.Equal("...", row.Transaction);
        }

        [Fact]
        public void MutasiListsACreditAndADebitWithTheBalanceAfterEach()
        {
            // Both deposits are posted before the tab opens. From the seeded 1.500.000, the credit
            // brings 1.750.000 and the debit then 1.700.000.
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":250000}");
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":-50000}");
            OpenDepositTab();

            Screen.Tap("Mutasi");
            Assert.True(Shows("Row:"));
            var rows = Screen.Describe().Split('\n').Where(l => l.StartsWith("Row:")).ToList();
            Assert.Equal(2, rows.Count);
            // Rows run newest first, so the later debit is listed before the credit.
            Assert.Contains("Tambah saldo | Debit: IDR 50.000 | IDR 1.700.000", rows[0]);
            Assert.Contains("Tambah saldo | Kredit: IDR 250.000 | IDR 1.750.000", rows[1]);
        }
    }
}
