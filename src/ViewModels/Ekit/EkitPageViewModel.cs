/*
 * Bindable view model for the Ekit page; it holds no state or commands.
 */
using Prism.Mvvm;

namespace TorvoNex.ViewModels.Ekit
{
    public class EkitPageViewModel:BindableBase
    {
        public EkitPageViewModel()
        {
        }
    }
}
