/*
 * Shows a ContentView through a platform sheet and reports an int choice back via SheetCallback.
 */
using Xamarin.Forms;

namespace TorvoNex.Services
{
    public interface IActionSheet
    {
        void display(ContentView page, SheetCallback callback);
    }

    public interface SheetCallback
    {
        void Callback(int options);
    }
}
