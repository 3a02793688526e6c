// Stand-in for Prism's IContainerRegistry and its RegisterForNavigation extensions (Prism.Forms).
using System;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>What RegisterTypes receives. The app only registers pages for navigation.</summary>
    public interface IContainerRegistry
    {
    }

    /// <summary>The container behind IContainerRegistry, as the framework sees it.</summary>
    internal interface IContainerExtension : IContainerRegistry
    {
        /// <summary>Registers <paramref name="to"/> for <paramref name="from"/>; a new instance per resolve.</summary>
        void Register(Type from, Type to);

        /// <summary>Registers <paramref name="to"/> for <paramref name="from"/>; one shared instance.</summary>
        void RegisterSingleton(Type from, Type to);

        object Resolve(Type type);

        /// <summary>Resolves <paramref name="type"/>, injecting <paramref name="instance"/> wherever a <paramref name="dependencyType"/> is needed.</summary>
        object Resolve(Type type, Type dependencyType, object instance);
    }

    public static class IContainerRegistryExtensions
    {
        /// <summary>Makes <typeparamref name="TView"/> reachable under its type name; its view model follows the naming convention.</summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry) where TView : Page
        {
            PageNavigationRegistry.Register(typeof(TView).Name, typeof(TView));
        }

        /// <summary>Makes <typeparamref name="TView"/> reachable under its type name, with <typeparamref name="TViewModel"/> as its view model.</summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry) where TView : Page
        {
            PageNavigationRegistry.Register(typeof(TView).Name, typeof(TView));
            ViewModelLocationProvider.Register(typeof(TView), typeof(TViewModel));
        }
    }
}
