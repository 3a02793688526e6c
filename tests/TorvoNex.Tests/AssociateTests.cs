/*
 * Opens the associate tab after login, taps Referal, and checks that the referral search page
 * carries its title, its search heading and the Bulan and Tahun fields.
 */
using Phone;
using TorvoNex.Views.Associate;
using Xunit;

namespace TorvoNex.Tests
{
    public class AssociateTests : PhoneTest
    {
        [Fact]
        public void AssociateMenuOpensReferalWithItsTitle()
        {
            LogInAs();
            Screen.Push("campaign_page=TabAssociatePage");
            PhoneHost.Settle();
            Screen.Tap("Referal");
            PhoneHost.Settle();

            Assert.IsType<AssociateReferalPage>(Screen.TopPage());
            Assert.Equal("Referal", Screen.TopPage().Title);
            Assert.Contains("Label: Pencarian Referal/Presenter", Screen.Describe());
            Assert.True(Screen.HasField("Bulan"));
            Assert.True(Screen.HasField("Tahun"));
        }
    }
}
