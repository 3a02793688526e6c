using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// Adds nothing to Picker; only its own type sets it apart (no border needs a renderer).
    /// </summary>
    public class PickerBorderless : Picker
    {
    }
}
