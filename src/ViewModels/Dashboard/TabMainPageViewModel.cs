/*
 * An empty bindable view model with no state or commands.
 */
using Prism.Mvvm;

namespace TorvoNex.ViewModels.Dashboard
{
    public class TabMainPageViewModel : BindableBase
    {
    }
}
