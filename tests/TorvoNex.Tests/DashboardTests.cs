using System.Linq;
using System.Net.Http;
using System.Text;
using GrassApi;
using Phone;
using Rg.Plugins.Popup.Services;
using TorvoNex.Services;
using TorvoNex.Views;
using TorvoNex.Views.Dashboard;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class DashboardTests : PhoneTest
    {
        DashboardTabbed LogInAsBudi()
        {
            StartApp();
            Login("budi", "agen123");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is DashboardTabbed, Wait));
            PhoneHost.Settle();
            PhoneHost.Run(() => PopupNavigation.Instance.PopAllAsync());
            return (DashboardTabbed)MainPageTop();
        }

        void PostToServer(string path, string json)
        {
            using var http = new HttpClient();
            http.PostAsync(GrassApiServer.BaseUrl(Server) + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }

        static string LabelText(Page page, string name) => PhoneHost.Run(() => page.FindByName<Label>(name).Text);

        [Fact]
        public void HomeTabShowsTheUsersNameRoleAndBalance()
        {
            var home = LogInAsBudi().Children.OfType<TabWellelixHomePage>().Single();

            Assert.Equal("Budi Santoso", LabelText(home, "tutname"));
            Assert.Equal("Agen", LabelText(home, "tutrole"));
            Assert.Equal("Saldo Rp 1.500.000", LabelText(home, "tutsaldo"));
        }

        [Fact]
        public void DepositTabRefreshShowsTheChangedBalance()
        {
            LogInAsBudi();
            Screen.Tap("Deposit");
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":250000}");

            Screen.Tap("tutTabDepositRefress");
            Assert.True(PhoneHost.RunUntil(() => Screen.Describe().Contains("1.750.000"), Wait));
            Assert.False(TabDepositPage.IsRotateAnimationRunning);
        }

        [Fact]
        public void ExpiredSessionGoesBackToLoginWithTheLoginCleared()
        {
            LogInAsBudi();
            PostToServer("/_stub/expire", "{\"username\":\"budi\"}");

            StartApp();
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is LoginPage, Wait));
            Assert.Contains("kadaluarsa", LastAlert());
            Assert.Null(PhoneHost.Run(() => Constants.Me));
        }
    }
}
