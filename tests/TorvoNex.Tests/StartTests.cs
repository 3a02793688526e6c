/*
 * UI tests for app start and login. They check which page shows at start with and without network,
 * that a good login lands on the dashboard and survives restarts, and how a wrong password, an
 * unreachable server and an empty user id are reported. Network and API settings are given through
 * environment variables set before StartApp.
 */
using System;
using System.Linq;
using GrassApi;
using Phone;
using TorvoNex.Services;
using TorvoNex.Views;
using TorvoNex.Views.Dashboard;
using Xunit;

namespace TorvoNex.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void OnlineStartShowsTheLoginPage()
        {
            StartApp();
            Assert.IsType<LoginPage>(MainPageTop());
        }

        [Fact]
        public void OfflineStartShowsNoInternetPage()
        {
            Environment.SetEnvironmentVariable("TORVONEX_NETWORK", "none");
            StartApp();
            // The offline page is the application's MainPage itself, so it is read directly rather
            // than through MainPageTop.
            Assert.IsType<NoInternetPage>(PhoneHost.Run(() => Xamarin.Forms.Application.Current.MainPage));
        }

        [Fact]
        public void GoodLoginOpensTheDashboardAndIsKeptAcrossARestart()
        {
            StartApp();
            Login("budi", "agen123");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is DashboardTabbed, Wait));
            PhoneHost.Settle();

            // A second start goes straight to the dashboard, with Budi Santoso still as the
            // current user.
            StartApp();
            Assert.IsType<DashboardTabbed>(MainPageTop());
            Assert.Equal("Budi Santoso", PhoneHost.Run(() => Constants.Me.Name));

            // A new API server (a restart) still knows the login the dashboard renews.
            using var restarted = GrassApiServer.Start("http://127.0.0.1:0");
            // Port 0 lets the system pick a free port, and BaseUrl returns the address actually
            // bound. Against this new server, the app must still reach the dashboard with no
            // dialog.
            Environment.SetEnvironmentVariable("TORVONEX_API", GrassApiServer.BaseUrl(restarted));
            StartApp();
            Assert.IsType<DashboardTabbed>(MainPageTop());
            Assert.Empty(PhoneHost.Dialogs);
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessage()
        {
            StartApp();
            Login("budi", "salah");
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.Dialogs.Any(), Wait));
            Assert.Equal("Username atau password salah", LastAlert());
            Assert.IsType<LoginPage>(MainPageTop());
        }

        [Fact]
        public void LoginWithTheServerGoneAlerts()
        {
            StartApp();
            Server.StopAsync().Wait();
            Login("budi", "agen123");
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.Dialogs.Any(), Wait));
            Assert.Equal("KESALAHAN", PhoneHost.Dialogs.Last().Title);
            Assert.IsType<LoginPage>(MainPageTop());
        }

        [Fact]
        public void EmptyUserIdIsRefusedWithoutARequest()
        {
            // The API points at a port where no test server listens, so any request that was sent
            // would add a second dialog. Single proves that only the local refusal appears.
            Environment.SetEnvironmentVariable("TORVONEX_API", "http://127.0.0.1:9/rest");
            StartApp();
            Screen.Type("Password", "agen123");
            Screen.Tap("LOGIN");
            PhoneHost.Settle();
            Assert.Equal("Mohon isi User Id", Assert.Single(PhoneHost.Dialogs).Message);
        }
    }
}
