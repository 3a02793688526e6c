/*
 * Stores the navigation and dialog services that Prism injects and exposes no bindable properties
 * or commands. Deriving from BindableBase lets added properties raise change notification through
 * SetProperty.
 */
using Prism.Navigation;
using Prism.Services;
using TorvoNex.ViewModels.Flight;
using TorvoNex.Views;
using Prism.Mvvm;
using Xamarin.Forms;

namespace TorvoNex.ViewModels
{
    public class PhotoShowPageiOSViewModel : BindableBase
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        public PhotoShowPageiOSViewModel(INavigationService navigationService, IPageDialogService dialogService) 
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }
    }
}
