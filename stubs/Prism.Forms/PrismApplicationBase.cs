// Stand-in for Prism's PrismApplicationBase and IPlatformInitializer (Prism.Forms): the application
// that owns the container, registers the framework services and starts the app.
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>Lets a platform project add its own registrations before the app's.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        /// <summary>
        /// Creates the container, registers the framework services, then the platform's and the
        /// app's types, and finally calls OnInitialized, all inside the constructor as Prism does.
        /// </summary>
        protected PrismApplicationBase(IPlatformInitializer initializer)
        {
            Container = CreateContainerExtension();
            Container.Register(typeof(INavigationService), typeof(PageNavigationService));
            Container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            Container.RegisterSingleton(typeof(IPopupHost), typeof(NoPopupHost));
            initializer?.RegisterTypes(Container);
            RegisterTypes(Container);

            // Not bound to a page: navigating from it sets or replaces MainPage.
            NavigationService = (INavigationService)Container.Resolve(typeof(INavigationService));
            OnInitialized();
        }

        /// <summary>The application-level navigation service.</summary>
        protected INavigationService NavigationService { get; }

        internal IContainerExtension Container { get; }

        /// <summary>Supplies the dependency injection container (see Prism.Unity.PrismApplication).</summary>
        internal abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void OnInitialized()
        {
        }
    }
}
