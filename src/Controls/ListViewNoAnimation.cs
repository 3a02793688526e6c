using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// Adds nothing to ListView; only its own type sets it apart (turning off the tap animation
    /// needs a renderer). Callers create it from XAML without arguments, so it keeps ListView's
    /// default caching strategy (RetainElement).
    /// </summary>
    public class ListViewNoAnimation : ListView
    {
    }
}
