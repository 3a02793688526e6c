/*
 * Passes the navigation service to ViewModelBase and only sets the page title.
 */
using Prism.Navigation;

namespace TorvoNex.ViewModels.Associate
{
    public class AssociateBonusPageViewModel : ViewModelBase
    {
        public AssociateBonusPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Bonus";
        }
    }
}
