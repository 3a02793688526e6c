// Stand-in for Prism's PageNavigationRegistry (Prism.Navigation): navigation names and the page
// types they create.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using Xamarin.Forms;

namespace Prism.Navigation
{
    internal static class PageNavigationRegistry
    {
        static readonly ConcurrentDictionary<string, Type> Pages = new ConcurrentDictionary<string, Type>();

        public static void Register(string name, Type pageType) => Pages[name] = pageType;

        /// <summary>
        /// Creates a new page for a registered name; the page's view model comes by autowiring, which
        /// is switched on, as Prism does, when the page leaves AutowireViewModel unset.
        /// </summary>
        public static Page CreatePage(string name)
        {
            if (!Pages.TryGetValue(name, out var pageType))
                throw new ArgumentException($"No page is registered for navigation under the name '{name}'.", nameof(name));
            try
            {
                var page = (Page)Activator.CreateInstance(pageType);
                if (Prism.Mvvm.ViewModelLocator.GetAutowireViewModel(page) == null)
                    Prism.Mvvm.ViewModelLocator.SetAutowireViewModel(page, true);
                if (page is NavigationPage navigation)
                    navigation.Popped += (sender, e) => PageNavigationService.OnSystemGoBack(navigation, e.Page);
                return page;
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw new InvalidOperationException($"Creating the page '{name}' failed: {e.InnerException.Message}", e.InnerException);
            }
        }
    }
}
