/*
 * Base for view models: it keeps the navigation service passed to the constructor for subclasses
 * to use, exposes a bindable Title, and supplies empty virtual navigation and teardown hooks for
 * subclasses to override.
 */
using Prism.Mvvm;
using Prism.Navigation;
namespace TorvoNex.ViewModels
{
    public class ViewModelBase : BindableBase, INavigatedAware, IDestructible
    {
        /// <summary>
        /// The private setter means only this class can replace the service.
        /// </summary>
        protected INavigationService NavigationService { get; private set; }
        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters) { }

        public virtual void OnNavigatedTo(INavigationParameters parameters) { }

        public virtual void OnNavigatingTo(NavigationParameters parameters) { }

        public virtual void Destroy() { }
    }
}
