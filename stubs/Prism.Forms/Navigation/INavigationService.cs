// Stand-in for Prism's navigation contracts (Prism.Navigation): INavigationService, its result,
// and the lifecycle interfaces view models implement.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>Navigates to "Name", "NavigationPage/Name", "/NavigationPage/Name" or "/Name".</summary>
        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);

        /// <summary>Closes the page this service belongs to.</summary>
        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    internal sealed class NavigationResult : INavigationResult
    {
        public NavigationResult(Exception exception = null)
        {
            Success = exception == null;
            Exception = exception;
        }

        public bool Success { get; }

        public Exception Exception { get; }
    }

    public interface INavigatedAware
    {
        /// <summary>Called on the page being left (its view model), with the navigation's parameters.</summary>
        void OnNavigatedFrom(INavigationParameters parameters);

        /// <summary>Called on the page reached (its view model), with the navigation's parameters.</summary>
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        /// <summary>Called when the page is removed for good.</summary>
        void Destroy();
    }
}
