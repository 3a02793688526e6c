/*
 * TabbedPage subclass whose empty constructor leaves TabbedPage behaviour unchanged.
 */
using Xamarin.Forms;

namespace TorvoNex.Controls
{
    public class BottomNavTabPage : TabbedPage
    {
        public BottomNavTabPage()
        {
           
        }
    }
}
