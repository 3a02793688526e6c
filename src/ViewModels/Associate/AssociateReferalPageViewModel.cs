/*
 * Passes the navigation service to ViewModelBase and only sets the page title; it has no other
 * state.
 */
using Prism.Navigation;

namespace TorvoNex.ViewModels.Associate
{
    public class AssociateReferalPageViewModel : ViewModelBase
    {
        public AssociateReferalPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Referal";
        }
    }
}
