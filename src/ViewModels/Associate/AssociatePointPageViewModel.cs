/*
 * Passes the navigation service to ViewModelBase and only sets the page title.
 */
using Prism.Navigation;

namespace TorvoNex.ViewModels.Associate
{
    public class AssociatePointPageViewModel : ViewModelBase
    {
        public AssociatePointPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Point";
        }
    }
}
