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

        /// <summary>Creates a new page for a registered name; the page's view model comes by autowiring.</summary>
        public static Page CreatePage(string name)
        {
            if (!Pages.TryGetValue(name, out var pageType))
                throw new ArgumentException($"No page is registered for navigation under the name '{name}'.", nameof(name));
            try
            {
                return (Page)Activator.CreateInstance(pageType);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw new InvalidOperationException($"Creating the page '{name}' failed: {e.InnerException.Message}", e.InnerException);
            }
        }
    }
}
