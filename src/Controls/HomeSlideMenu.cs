using SlideOverKit;
using TorvoNex.Services;
using Xamarin.Forms;

// In the dashboard's namespace, not TorvoNex.Controls: its one user, TabHomePage.xaml.cs
// (TorvoNex.Views.Dashboard), writes `new HomeSlideMenu()` and does not import TorvoNex.Controls.
namespace TorvoNex.Views.Dashboard
{
    /// <summary>
    /// The home page's slide-in menu: the items of DummyData.SlideLeftMenus (icon, title,
    /// description) as a plain list. The items carry no target, so a tap only clears the
    /// selection.
    /// </summary>
    public class HomeSlideMenu : SlideMenuView
    {
        public HomeSlideMenu()
        {
            WidthRequest = 250;
            BackgroundColor = Color.White;
            var list = new ListView
            {
                ItemsSource = DummyData.SlideLeftMenus,
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new ImageCell();
                    cell.SetBinding(ImageCell.ImageSourceProperty, "Icon");
                    cell.SetBinding(TextCell.TextProperty, "Title");
                    cell.SetBinding(TextCell.DetailProperty, "Description");
                    return cell;
                })
            };
            list.ItemSelected += (s, e) => list.SelectedItem = null;
            Content = list;
        }
    }
}
