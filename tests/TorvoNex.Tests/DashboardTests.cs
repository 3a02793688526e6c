/*
 * Checks the logged-in dashboard: the home tab's labels, the deposit tab's refresh after a balance
 * change made on the server, and an expired session that returns to login. Server state is altered
 * through stub endpoints, so the phone has to fetch again before it can show the change.
 */
using System.Linq;
using Phone;
using TorvoNex.Services;
using TorvoNex.Views;
using TorvoNex.Views.Dashboard;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class DashboardTests : PhoneTest
    {
        /// <summary>
        /// Reads a named label's text on the host thread through Run, which is how UI elements are
        /// read throughout these tests.
        /// </summary>
        static string LabelText(Page page, string name) => PhoneHost.Run(() => page.FindByName<Label>(name).Text);

        [Fact]
        public void HomeTabShowsTheUsersNameRoleAndBalance()
        {
            var home = LogInAs().Children.OfType<TabWellelixHomePage>().Single();

            Assert.Equal("Budi Santoso", LabelText(home, "tutname"));
            Assert.Equal("Agen", LabelText(home, "tutrole"));
            Assert.Equal("Saldo Rp 1.500.000", LabelText(home, "tutsaldo"));
            Assert.Equal("ver: " + Constants.AppVersion, LabelText(home, "VersiApp"));
        }

        [Fact]
        public void DepositTabRefreshShowsTheChangedBalance()
        {
            LogInAs();
            Screen.Tap("Deposit");
            // The stub raises the balance on the server only: 1.500.000 + 250.000 = 1.750.000. The
            // tab shows the new figure after its refresh button is tapped and the screen is
            // polled.
            PostToServer("/_stub/deposit", "{\"username\":\"budi\",\"amount\":250000}");

            Screen.Tap("tutTabDepositRefress");
            Assert.True(PhoneHost.RunUntil(() => Screen.Describe().Contains("1.750.000"), Wait));
            // Once the refresh has finished, the rotation animation flag is cleared.
            Assert.False(TabDepositPage.IsRotateAnimationRunning);
        }

        [Fact]
        public void ExpiredSessionGoesBackToLoginWithTheLoginCleared()
        {
            LogInAs();
            PostToServer("/_stub/expire", "{\"username\":\"budi\"}");

            StartApp();
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is LoginPage, Wait));
            Assert.Contains("kadaluarsa", LastAlert());
            // The expired session clears the stored user, not just the visible page.
            Assert.Null(PhoneHost.Run(() => Constants.Me));

            // The removed dashboard's deposit tab no longer answers the new dashboard's tabs.
            var oldDeposit = DashboardTabbed.GlobalTabbedPage.Children.OfType<TabDepositPage>().Single();
            Login("budi", "agen123");
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is DashboardTabbed, Wait));
            PhoneHost.Settle();
            PhoneHost.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
            Screen.Tap("Deposit");
            PhoneHost.Settle();
            Assert.Equal(0, PhoneHost.Run(() => oldDeposit.FindByName<View>("BtnTopup").Opacity));
        }
    }
}
