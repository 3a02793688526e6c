/*
 * An empty bindable view model: it adds no properties or commands.
 */
using Prism.Mvvm;

namespace TorvoNex.ViewModels.Associate
{
    public class AssociateRewardPageViewModel : BindableBase
    {
    }
}
