// Stand-in for Prism's IPageAware and PageUtilities (Prism.Common): page-tree helpers and the
// navigation lifecycle calls (INavigatedAware, IDestructible) on pages and their view models.
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    /// <summary>A service bound to the page it was created for.</summary>
    internal interface IPageAware
    {
        Page Page { get; set; }
    }

    internal static class PageUtilities
    {
        /// <summary>The top modal page above <paramref name="root"/>, else <paramref name="root"/> itself.</summary>
        public static Page GetTopPage(Page root) => root?.Navigation.ModalStack.LastOrDefault() ?? root;

        /// <summary>The page the user sees inside <paramref name="root"/>: top modal, then current pages of navigation, tabbed and flyout pages.</summary>
        public static Page GetVisiblePage(Page root)
        {
            if (root == null)
                return null;
            var page = GetTopPage(root);
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation when navigation.CurrentPage != null:
                        page = navigation.CurrentPage;
                        break;
                    case TabbedPage tabbed when tabbed.CurrentPage != null:
                        page = tabbed.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        /// <summary>The nearest NavigationPage above <paramref name="page"/>, or null.</summary>
        public static NavigationPage FindNavigationPage(Page page)
        {
            for (Element e = page?.Parent; e != null; e = e.Parent)
                if (e is NavigationPage navigation)
                    return navigation;
            return null;
        }

        /// <summary>The outermost page that contains <paramref name="page"/>.</summary>
        public static Page GetRootPage(Page page)
        {
            while (page?.Parent is Page parent)
                page = parent;
            return page;
        }

        /// <summary>Calls OnNavigatedFrom on the page and the pages it shows, and their view models.</summary>
        public static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            foreach (var aware in Targets<INavigatedAware>(page, visibleOnly: true))
                aware.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Calls OnNavigatedTo on the page and the pages it holds (only those it shows unless
        /// <paramref name="newPages"/>: a new TabbedPage's tabs all get it), and their view models.
        /// </summary>
        public static void OnNavigatedTo(Page page, INavigationParameters parameters, bool newPages)
        {
            foreach (var aware in Targets<INavigatedAware>(page, visibleOnly: !newPages))
                aware.OnNavigatedTo(parameters);
        }

        /// <summary>Calls Destroy on the page, the pages it holds, and their view models.</summary>
        public static void Destroy(Page page)
        {
            foreach (var destructible in Targets<IDestructible>(page, visibleOnly: false))
                destructible.Destroy();
        }

        /// <summary>
        /// The page and its view model, then those of the pages it holds (tabs, navigation stack;
        /// only the current ones when <paramref name="visibleOnly"/>), each object once.
        /// </summary>
        static IEnumerable<T> Targets<T>(Page page, bool visibleOnly) where T : class
        {
            var seen = new HashSet<object>();
            foreach (var p in PageTree(page, visibleOnly))
            {
                foreach (var candidate in new object[] { p, p.BindingContext })
                    if (candidate is T target && seen.Add(target))
                        yield return target;
            }
        }

        static IEnumerable<Page> PageTree(Page page, bool visibleOnly)
        {
            if (page == null)
                yield break;
            yield return page;
            IEnumerable<Page> children;
            switch (page)
            {
                case NavigationPage navigation:
                    children = visibleOnly ? new[] { navigation.CurrentPage } : navigation.Navigation.NavigationStack;
                    break;
                case TabbedPage tabbed:
                    children = visibleOnly ? new[] { tabbed.CurrentPage } : tabbed.Children;
                    break;
                default:
                    children = Enumerable.Empty<Page>();
                    break;
            }
            foreach (var child in children.ToList())
                foreach (var p in PageTree(child, visibleOnly))
                    yield return p;
        }
    }
}
