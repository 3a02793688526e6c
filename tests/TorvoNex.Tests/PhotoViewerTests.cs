/*
 * Checks that tapping the home banner opens the photo viewer, and that sharing downloads the
 * current image before the share is logged.
 */
using System.Linq;
using Phone;
using TorvoNex.Views;
using Xunit;

namespace TorvoNex.Tests
{
    public class PhotoViewerTests : PhoneTest
    {
        [Fact]
        public void BannerTapOpensTheViewerAndBagikanSharesIt()
        {
            LogInAs();
            Screen.Push("campaign_page=TabHomePage");
            PhoneHost.Settle();
            Screen.Tap("BannerSlider");
            PhoneHost.Settle();
            var viewer = Assert.IsType<PhotoViewSlider>(MainPageTop());
            Assert.Equal("Penawaran Spesial", PhoneHost.Run(() => viewer.Title));

            Screen.Tap("Berikutnya");
            Screen.Tap("Bagikan");
            Assert.True(PhoneHost.RunUntil(() => PhoneHost.Log.Any(l => l.StartsWith("[share]")), Wait));
            var download = PhoneHost.Log.FindIndex(l => l.StartsWith("[download] https://img.torvonex.example/banners/hotel-weekend.jpg"));
            // The range from 0 to the share's index requires the download to be logged, because a
            // missing entry gives −1, and to come no later than the share.
            Assert.InRange(download, 0, PhoneHost.Log.FindIndex(l => l.StartsWith("[share]")));
        }
    }
}
