/*
 * UI tests for sign-up. They cover filling the registration form, picking a location through three
 * nested lists, and the app's response to success, a missing location, a malformed or already used
 * email, and an unreachable server. FillForm opens the page itself, so each test starts the app
 * anew; PickTebet and Register must follow it in that order. Results are read from the dialogs,
 * the top page and the screen description.
 */
using System.Linq;
using Phone;
using TorvoNex.Views;
using Xunit;

namespace TorvoNex.Tests
{
    public class RegisterTests : PhoneTest
    {
        static void OpenSignUp()
        {
            StartApp();
            Screen.Tap("Daftar");
            PhoneHost.Settle();
        }

        static void FillForm(string email)
        {
            OpenSignUp();
            Screen.Type("Nama Lengkap", "Ani Lestari");
            Screen.Type("Nomor HP", "081299988877");
            Screen.Type("selkel", "Perempuan");
            Screen.Type("Email", email);
            Screen.Type("Alamat Detail", "Jl. Melati No. 12");
        }

        static void PickTebet()
        {
            Screen.Tap("Pilih Lokasi");
            // Settling before each tap lets the level chosen last load before the next place is
            // looked for.
            foreach (var place in new[] { "DKI Jakarta", "Jakarta Selatan", "Tebet" })
            {
                PhoneHost.Settle();
                Screen.Tap(place);
            }
            PhoneHost.Settle();
        }

        static void Register()
        {
            // The "Ya" reply is set before REGISTER is tapped, ahead of the dialog the tap raises.
            Screen.Alert("Ya");
            Screen.Tap("REGISTER");
            PhoneHost.Settle();
        }

        [Fact]
        public void SignUpWithLocationShowsRegistrasiAndGoesBackToLogin()
        {
            FillForm("ani@example.com");
            PickTebet();
            // The three chosen levels are joined into one label, and the exact spacing around the
            // commas is part of the assertion.
            Assert.Contains("DKI Jakarta,Jakarta Selatan, Tebet", Screen.Describe());

            Register();
            Assert.Equal("Registrasi", PhoneHost.Dialogs.Last().Title);
            Assert.StartsWith("Pendaftaran berhasil", LastAlert());
            Assert.IsType<LoginPage>(MainPageTop());
        }

        [Fact]
        public void SignUpWithTheServerGoneAlertsAndStays()
        {
            FillForm("ani@example.com");
            PickTebet();
            // The server is stopped after the location lists have loaded, so only the registration
            // request fails.
            Server.StopAsync().Wait();
            Register();
            // The error dialog is polled for, and the app must stay on RegisterPage.
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.Dialogs.Last().Title == "KESALAHAN", Wait));
            Assert.IsType<RegisterPage>(MainPageTop());
        }

        [Fact]
        public void SearchNarrowsALevelAndClearingRestoresIt()
        {
            OpenSignUp();
            Screen.Tap("Pilih Lokasi");
            PhoneHost.Settle();

            Screen.Type("Cari...", "jawa");
            Assert.DoesNotContain("DKI Jakarta", Screen.Describe());
            Assert.Contains("Jawa Timur", Screen.Describe());

            Screen.Type("Cari...", "");
            Assert.Contains("DKI Jakarta", Screen.Describe());
        }

        [Fact]
        public void NoLocationIsRefusedWithoutSending()
        {
            FillForm("ani.lestari@mail-id.co.id");
            Screen.Tap("REGISTER");
            PhoneHost.Settle();
            // Single proves that this refusal is the only dialog shown.
            Assert.Equal("Alamat belum dipilih", Assert.Single(PhoneHost.Dialogs).Message);

            // Text around an address is no email.
            Screen.Type("Email", "ani@example.com lagi");
            Screen.Tap("REGISTER");
            PhoneHost.Settle();
            // The email is checked before the location: the location is still missing, yet the
            // alert now names the email.
            Assert.Equal("Email salah", LastAlert());
        }

        [Fact]
        public void SameEmailTwiceShowsTheServersMessageAndStays()
        {
            FillForm("ani@example.com");
            PickTebet();
            Register();
            Assert.IsType<LoginPage>(MainPageTop());

            // The same address in different letter case gets the server's "already registered"
            // message, so the check ignores case.
            FillForm("ANI@example.com");
            PickTebet();
            Register();
            Assert.Equal("Email sudah terdaftar", LastAlert());
            Assert.IsType<RegisterPage>(MainPageTop());
        }
    }
}
