using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// A Button that carries a StringID, read by click handlers to tell the buttons apart. The
    /// round look needs no more than Button.CornerRadius.
    /// </summary>
    public class RoundButton : Button
    {
        public string StringID { get; set; }
    }
}
