/*
 * Pushes campaign parameters into the app before login and checks the outcome. A campaign_url
 * opens the browser at that address. A message title, description and optional image open a
 * campaign dialog over the login page.
 */
using System.Linq;
using Phone;
using TorvoNex.Views;
using Xunit;

namespace TorvoNex.Tests
{
    public class CampaignTests : PhoneTest
    {
        [Fact]
        public void CampaignUrlOpensTheBrowser()
        {
            StartApp();
            Screen.Push("campaign_url=https://torvonex.example/promo");
            PhoneHost.Settle();
            // LastOrDefault reads the most recently opened address, so only the address from this
            // push can satisfy the check.
            Assert.Equal("https://torvonex.example/promo", Xamarin.Essentials.Browser.Opened.LastOrDefault());
        }

        [Fact]
        public void CampaignMessageShowsTheDialogAndTutupClosesIt()
        {
            StartApp();
            Screen.Push("campaign_msg_title=Promo Bali", "campaign_msg_desc=Diskon 20%",
                "campaign_msg_img=https://img.torvonex.example/banners/promo-bali.jpg");
            PhoneHost.Settle();
            Assert.IsType<CampaignDialog>(Screen.TopPage());
            var screen = Screen.Describe();
            Assert.Contains("Promo Bali", screen);
            Assert.Contains("Diskon 20%", screen);

            Screen.Tap("Tutup");
            PhoneHost.Settle();
            // Closing the dialog with Tutup leaves the login page on top, because StartApp was not
            // followed by a login.
            Assert.IsType<LoginPage>(Screen.TopPage());
        }

        [Fact]
        public void CampaignMessageWithoutAnImageStillShowsTheDialog()
        {
            StartApp();
            Screen.Push("campaign_msg_title=Promo Bali", "campaign_msg_desc=Diskon 20%");
            PhoneHost.Settle();
            Assert.IsType<CampaignDialog>(Screen.TopPage());
            Assert.Contains("Promo Bali", Screen.Describe());
        }
    }
}
