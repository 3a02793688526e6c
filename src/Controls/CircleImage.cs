using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// Adds nothing to Image; only its own type sets it apart.
    /// </summary>
    public class CircleImage : Image
    {
        public CircleImage()
        {
        }
    }
}
