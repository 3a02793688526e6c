/*
 * Checks the Contact Us page that is reached from the home tab. A tapped phone number must open a
 * tel URI, Live Chat must open a modal that Back closes, and the TapAction command must turn chat,
 * mail, web and map rows into URIs for the matching apps. Opened URIs are read from
 * PhoneHost.OpenedUris in the order they were opened.
 */
using System.Linq;
using Phone;
using TorvoNex.ViewModels.Help;
using TorvoNex.Views.Dashboard;
using TorvoNex.Views.Help;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class HelpTests : PhoneTest
    {
        /// <summary>Logs in, opens TabHomePage by a campaign push, then its Contact Us tile.</summary>
        static void OpenContactUs()
        {
            LogInAs();
            Screen.Push("campaign_page=TabHomePage");
            PhoneHost.Settle();
            Screen.Tap("Contact Us");
            PhoneHost.Settle();
            // Every test starts from this page, so a failed navigation stops the test here.
            Assert.IsType<ContactUsPage>(MainPageTop());
        }

        [Fact]
        public void ContactUsCallsTheTappedNumber()
        {
            OpenContactUs();
            Screen.Tap("+6221 5550 0100");
            // The spaces in the tapped number are removed in the tel URI.
            Assert.Equal("tel:+622155500100", PhoneHost.OpenedUris.Last());
        }

        [Fact]
        public void LiveChatOpensModallyAndBackClosesIt()
        {
            OpenContactUs();
            Screen.Tap("Live Chat");
            PhoneHost.Settle();
            var modal = PhoneHost.Run(() => Application.Current.MainPage.Navigation.ModalStack.Single());
            // Live Chat is pushed as a modal NavigationPage whose current page is the chat page.
            // It is the only modal on the stack.
            Assert.IsType<ChatWithCSPage>(Assert.IsType<NavigationPage>(modal).CurrentPage);
            Assert.Contains("Menghubungkan ke Customer Service", Screen.Describe());

            Screen.Back();
            PhoneHost.Settle();
            // Back must empty the modal stack and uncover Contact Us again.
            Assert.Empty(PhoneHost.Run(() => Application.Current.MainPage.Navigation.ModalStack));
            Assert.IsType<ContactUsPage>(Screen.TopPage());
        }

        [Fact]
        public void TapActionSendsWhatsAppMailWebAndMapRowsToTheirApps()
        {
            OpenContactUs();
            // The command is taken from the view model and executed directly with each row's text.
            // This bypasses the screen taps.
            var tap = PhoneHost.Run(() => ((ContactUsPageViewModel)MainPageTop().BindingContext).TapAction);
            foreach (var row in new[] { "wa: +62800 5550 0101", "support.head@partner.example", "www.company.example", "viewmap" })
                PhoneHost.Run(() => tap.Execute(row));

            // Each row maps by its form: "wa: " becomes a wa.me link with only the digits, an
            // address becomes mailto, a bare host gets http and a trailing slash, and "viewmap"
            // becomes a map search. TakeLast(4) checks the four URIs in the order they were
            // opened.
            Assert.Equal(new[]
            {
                "https://wa.me/6280055500101", "mailto:support.head@partner.example", "http://www.company.example/",
                "maps:search Example Tower, Jl. Example no. 1, Example District, Example City, 00000 [PT. EXAMPLE HOLDINGS]",
            }, PhoneHost.OpenedUris.TakeLast(4));
        }
    }
}
