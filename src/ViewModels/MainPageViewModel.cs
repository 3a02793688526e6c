/*
 * Gives the main page a fixed title through ViewModelBase, passing the navigation service to it.
 */
using Prism.Navigation;

namespace TorvoNex.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        public MainPageViewModel(INavigationService navigationService)
            : base (navigationService)
        {
            Title = "Main Page";
        }
    }
}
