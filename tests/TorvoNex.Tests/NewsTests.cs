/*
 * Tests the news screen: the list shows stories newest first and hides deleted ones, a row opens a
 * read page whose web view holds the story's HTML, an ended login shows the server's message, and
 * NewsContent.Desc picks a summary line from HTML content.
 */
using System.Linq;
using Phone;
using TorvoNex.Models.Dashboard;
using TorvoNex.Views.Help;
using Xamarin.Forms;
using Xunit;

namespace TorvoNex.Tests
{
    public class NewsTests : PhoneTest
    {
        static void OpenNews()
        {
            LogInAs();
            Screen.Push("campaign_page=NewsMainPage");
            PhoneHost.Settle();
        }

        [Fact]
        public void NewsListsNewestFirstWithoutDeletedAndOpensTheStory()
        {
            OpenNews();
            Assert.IsType<NewsMainPage>(Screen.TopPage());
            // Only lines starting with "Row: " are kept, so the expected array checks both the
            // order of the rows and their text.
            var rows = Screen.Describe().Split('\n').Where(l => l.StartsWith("Row: ")).ToList();
            Assert.Equal(new[]
            {
                "Row: Promo Hotel Akhir Pekan | Menginap akhir pekan kini mulai Rp 299.000 per malam. | 10 Mar 2024 09:00",
                "Row: Rute Baru Citilink | Kini tersedia rute Surabaya ke Waingapu dengan Citilink. | 02 Mar 2024 08:00",
                "Row: Perubahan Password Berkala | Demi keamanan, ganti password anda setiap 3 bulan sekali. | 15 Jan 2024 08:00",
            }, rows);

            Screen.Tap("Promo Hotel Akhir Pekan");
            PhoneHost.Settle();
            var page = Assert.IsType<NewsReadPage>(Screen.TopPage());
            Assert.Equal("Detail Berita", page.Title);
            Assert.Contains("Label: Promo Hotel Akhir Pekan", Screen.Describe());
            // The story body is read from the HTML source of the web view named "webz".
            var html = PhoneHost.Run(() => ((HtmlWebViewSource)page.FindByName<WebView>("webz").Source).Html);
            Assert.Contains("Rp 299.000 per malam", html);
        }

        [Fact]
        public void NewsAfterTheLoginEndedShowsTheServersMessage()
        {
            LogInAs();
            // The server ends the login before the news is opened. The page still opens, and the
            // server's expiry message is shown as an alert.
            PostToServer("/_stub/expire", "{\"username\":\"budi\"}");
            Screen.Push("campaign_page=NewsMainPage");
            PhoneHost.Settle();
            Assert.IsType<NewsMainPage>(Screen.TopPage());
            Assert.Equal("Sesi anda telah kadaluarsa, silakan login kembali", LastAlert());
        }

        [Fact]
        public void NewsDescSkipsGreetingAndShortLines()
        {
            var news = new NewsContent { Content = "<div>Dear Member TorvoNex yang terhormat,</div>\n<div>Halo agen,</div>\n"
                + "<div>Salam Anugerah Wisata Nusantara</div>\n<div>Tiket&nbsp;kereta mudik sudah dibuka.</div>\n<div>Terima kasih atas kepercayaan anda.</div>" };
            // The greeting lines are skipped, and the first remaining line has &nbsp; turned into
            // a space. When all lines are short, as in the second case, they are joined with a
            // space.
            Assert.Equal("Tiket kereta mudik sudah dibuka.", news.Desc);
            Assert.Equal("Halo agen", new NewsContent { Content = "<p>Halo</p>\n<p>agen</p>" }.Desc);
        }
    }
}
