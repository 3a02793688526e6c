/*
 * Tests the bill and top-up (PPOB) services through both the screens and direct API calls made
 * with the app's own login. Call attaches the authorization header the app holds, so setup steps
 * and balance reads act as the logged-in agent. The cases cover a prepaid electricity token, a
 * phone-credit purchase, the purchase history, game voucher nominals, password checks on payment,
 * commission parsing under a comma-decimal culture, and an unknown customer number.
 */
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using GrassApi;
using Phone;
using Rg.Plugins.Popup.Services;
using TorvoNex.Services;
using TorvoNex.Views.Flight;
using TorvoNex.Views.PPOB;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class PpobTests : PhoneTest
    {
        static void TapWhenShown(string text)
        {
            // Waits until the text is on screen before tapping it, because the service lists load
            // asynchronously. On failure the message includes the full screen description.
            Assert.True(PhoneHost.RunUntil(() => Screen.Describe().Contains(text), Wait), text + " is not shown:\n" + Screen.Describe());
            Screen.Tap(text);
            PhoneHost.Settle();
        }

        /// <summary>Logs in and opens the service from the home tab's PPOB menu.</summary>
        static void OpenService(string service)
        {
            LogInAs();
            Screen.Tap("PPOB");
            TapWhenShown(service);
        }

        /// <summary>Asks the bill of a Token PLN 20.000 for the meter number.</summary>
        static void AskPlnToken(string meter)
        {
            OpenService("PLN Prabayar");
            TapWhenShown("Token PLN 20.000");
            Screen.Type("Ex. 12345678912", meter);
            Screen.Tap("BELI");
            PhoneHost.Settle();
        }

        /// <summary>Posts to the API stand-in with the app's login.</summary>
        JsonNode Call(string path, string json)
        {
            using var http = new HttpClient();
            // The authorization header is read from the app's Constants through PhoneHost.Run. The
            // request then acts as the same logged-in user.
            http.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", PhoneHost.Run(() => Constants.Authorization));
            var reply = http.PostAsync(GrassApiServer.BaseUrl(Server) + path, new StringContent(json)).Result;
            return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// The balance is returned as the server's string, for example "1500000.00".
        /// </summary>
        string Balance() => (string)Call("/deposits/balance", "{}")["details"]["deposit"];

        [Fact]
        public void PlnTokenFromTheHomeMenuGivesAReceiptWithTokenAndTheBalanceFallsByTheTotal()
        {
            AskPlnToken("32115074109");
            Assert.Contains("Label: BUDI SANTOSO", Screen.Describe());
            Assert.Contains("Label: IDR 21.600", Screen.Describe());
            Screen.Type("Masukan Password", "agen123");
            Screen.Tap("Bayar");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is PPOBTransDetail, Wait));
            PhoneHost.Settle();
            // The token row must show five groups of four digits joined by dashes.
            Assert.Matches(@"Row: Token \| \d{4}(-\d{4}){4}", Screen.Describe());

            Screen.Back();
            Screen.Back();
            Screen.Back();
            PhoneHost.Settle();
            Screen.Tap("refresh.png");
            // The balance falls by the IDR 21.600 total, from 1.500.000 to 1.478.400, and shows
            // after a refresh.
            Assert.True(PhoneHost.RunUntil(() => Screen.Describe().Contains("Label: Saldo Rp 1.478.400"), Wait));
        }

        [Fact]
        public void PulsaPurchaseShowsTheSuccessStamp()
        {
            OpenService("Pulsa dan Paket Data");
            Screen.Type("Nomor Handphone", "081234567890");
            Screen.Type("Pilih Operator", "Telkomsel");
            TapWhenShown("Telkomsel 25.000");
            Screen.Tap("BELI");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is PurcaseConfirmationPage, Wait));
            Screen.Type("Password", "agen123");
            Screen.Tap("BELI");
            PhoneHost.Settle();

            Assert.True(PhoneHost.Run(() => MainPageTop().FindByName<Image>("TransOK").IsVisible));
            Assert.False(Screen.HasField("Password"));
            // The balance drops from 1.500.000 to 1.474.750, a charge of 25.250.
            Assert.Equal("1474750.00", Balance());
        }

        [Fact]
        public void HistoryListsBillAndPulsaPurchasesAndARowOpensItsDetail()
        {
            LogInAs();
            foreach (var (area, inquiry) in new[]
            {
                ("ppob", "{\"service_id\":2,\"product_id\":33,\"number\":\"32115074109\"}"),
                ("pulsa", "{\"nominal_id\":101,\"number\":\"081234567890\"}"),
            })
            {
                // Each purchase is an inquiry followed by a transaction that uses the returned
                // inquiry_id. This creates the two history rows without using the screens.
                var id = (string)Call($"/{area}/inquery", inquiry)["details"]["inquiry_id"];
                Call($"/{area}/transaction", $"{{\"selected_id\":\"{id}\",\"password\":\"agen123\"}}");
            }

            Screen.Tap("Laporan");
            TapWhenShown("PPOB");
            // The report opens with a popup that is closed before its rows are read.
            PhoneHost.Run(() => PopupNavigation.Instance.PopAllAsync());
            var rows = Screen.Describe().Split('\n').Where(l => l.StartsWith("Row: ")).ToList();
            Assert.Equal(2, rows.Count);
            Assert.Contains(rows, r => r.StartsWith("Row: Telkomsel 10.000 | 081234567890 - IDR 10.500"));
            Assert.Contains(rows, r => r.StartsWith("Row: Token PLN 20.000 | 32115074109 - IDR 21.600"));

            Screen.Tap("Telkomsel 10.000");
            PhoneHost.Settle();
            Assert.IsType<TransDetailPop>(Screen.TopPage());
            Assert.Contains("Label: IDR 250", Screen.Describe());
        }

        [Fact]
        public void GameNominalsFollowTheTappedGameAndTheInquiryCarriesTheChosenOne()
        {
            OpenService("Voucher Games");
            string[] Nominals() => PhoneHost.Run(() => MainPageTop().FindByName<Picker>("NomSelector").Items.ToArray());
            TapWhenShown("Mobile Legends");
            // The nominal picker is refilled for each tapped game.
            Assert.Equal(new[] { "Mobile Legends 86 Diamonds", "Mobile Legends 172 Diamonds" }, Nominals());
            TapWhenShown("Free Fire");
            Assert.Equal(new[] { "Free Fire 70 Diamonds", "Free Fire 140 Diamonds" }, Nominals());

            Screen.Type("Pilih Nominal", "Free Fire 140 Diamonds");
            Screen.Type("Ex. 12345678912", "88776655");
            Screen.Tap("BELI");
            PhoneHost.Settle();
            Assert.IsType<PPOBInquiryPop>(Screen.TopPage());
            Assert.Contains("Label: Free Fire 140 Diamonds", Screen.Describe());
        }

        [Fact]
        public void PaymentSendsNoShortPasswordAndShowsTheServersMessageForAWrongOne()
        {
            AskPlnToken("32115074109");
            // A two-character password must send nothing: no dialog appears and the payment popup
            // stays open.
            Screen.Type("Masukan Password", "ab");
            Screen.Tap("Bayar");
            PhoneHost.Settle();
            Assert.IsType<PPOBInquiryPop>(Screen.TopPage());
            Assert.Empty(PhoneHost.Dialogs);

            Screen.Type("Masukan Password", "salah1");
            Screen.Tap("Bayar");
            PhoneHost.Settle();
            // A wrong password shows the server's message and closes the popup back to the inquiry
            // page, and the balance is unchanged.
            Assert.Equal("Password yang anda masukkan salah", LastAlert());
            Assert.IsType<PPOBInquiryPage>(Screen.TopPage());
            Assert.Equal("1500000.00", Balance());
        }

        [Fact]
        public void CommissionReadsTheServersDecimalPointOnACommaDevice()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // id-ID uses a comma as the decimal mark. The server's "250.5" must still read as
            // 250.5, and an empty value must read as 0.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("id-ID");
            try
            {
                Assert.Equal(250.5, new TorvoNex.Models.APIModels.PPOB.PulsaCommission { NraUser = "250.5" }.Dt);
                Assert.Equal(0, new TorvoNex.Models.APIModels.PPOB.PulsaCommission { NraUser = "" }.Dt);
            }
            finally
            {
                // The previous culture is restored even if an assert fails.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnknownCustomerNumberShowsTheMessageAndNoPopup()
        {
            // An unknown meter number shows the server's message, and the inquiry page stays on
            // top with no payment popup.
            AskPlnToken("999");
            Assert.Equal("Nomor pelanggan tidak ditemukan", LastAlert());
            Assert.IsType<PPOBInquiryPage>(Screen.TopPage());
        }
    }
}
