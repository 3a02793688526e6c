/*
 * Exposes one bindable text property, Judul, which the constructor sets to a fixed string for a
 * popup page to bind to.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace TorvoNex.ViewModels
{
    public class DummyPopupPageViewModel : BindableBase
    {
        private string _judul;

        public DummyPopupPageViewModel(INavigationService navigationService)
        {
            Judul = "From ViewModel";
        }

        public string Judul
        {
            get => _judul;
            set => SetProperty(ref _judul, value);
        }
    }
}
