/*
 * Describes one dashboard menu item: an id, texts, an icon name, a Xamarin.Forms color and a
 * Secondary flag.
 */
using Xamarin.Forms;

namespace TorvoNex.Models.Dashboard
{
    public class MenuCircle
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public Color Color { get; set; }
        public bool Secondary { set; get; }
    }
}
