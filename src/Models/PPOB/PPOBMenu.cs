/*
 * Data for one menu entry: label text, background colour, icon image and an Available flag.
 */
using Xamarin.Forms;

namespace TorvoNex.Models.PPOB
{
    public class PPOBMenu
    {
        public string Label { get; set; }
        public Color BgColor { get; set; }
        public ImageSource Icon { get; set; }
        public bool Available { get; set; }
    }
}
