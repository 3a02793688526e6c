/*
 * Checks the banner viewer's paging with a view model built directly, with no navigation or phone
 * host: it opens at the tapped banner and moves between banners without passing either end.
 */
using System.Collections.Generic;
using Prism.Navigation;
using TorvoNex.Models.Dashboard;
using TorvoNex.ViewModels;
using Xunit;

namespace TorvoNex.Tests
{
    public class ViewModelRuleTests
    {
        [Fact]
        public void BannerViewerOpensAtTheTappedBannerAndStopsAtBothEnds()
        {
            // Both constructor arguments are null, and this test only uses the navigation
            // parameters and the PhotoNav command.
            var vm = new PhotoViewSliderViewModel(null, null);
            vm.OnNavigatedTo(new NavigationParameters
            {
                { PhotoViewSliderViewModel.BANNER_ALL, new List<SpecialOffer> { new SpecialOffer { ImageUri = "a.png" }, new SpecialOffer { ImageUri = "b.png" } } },
                { PhotoViewSliderViewModel.BANNER_CLICKED, 1 },
            });
            Assert.Equal("Detail", vm.Title);
            Assert.Equal("b.png", vm.CurrentImage);

            // "2" moves forward but stays at index 1, the last banner. Then "1" moves back to 0,
            // and a second "1" stays at 0.
            vm.PhotoNav.Execute("2");
            Assert.Equal(1, vm.BannerPos);
            vm.PhotoNav.Execute("1");
            vm.PhotoNav.Execute("1");
            Assert.Equal(0, vm.BannerPos);
            Assert.Equal("a.png", vm.CurrentImage);
        }
    }
}
