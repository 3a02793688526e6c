/*
 * Grid subclass with an empty constructor, adding nothing beyond Grid itself.
 */
using Xamarin.Forms;

namespace TorvoNex.Controls
{
    public class BlurView : Grid
    {
        public BlurView()
        {
  
        }
    }
}
