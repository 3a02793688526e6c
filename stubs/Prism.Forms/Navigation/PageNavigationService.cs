// Stand-in for Prism's PageNavigationService (Prism.Navigation): navigation by registered page
// names, relative to the page the service belongs to, with the INavigatedAware/IDestructible
// lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Xamarin.Forms;

namespace Prism.Navigation
{
    internal class PageNavigationService : INavigationService, IPageAware
    {
        readonly IPopupHost _popups;

        public PageNavigationService(IPopupHost popups)
        {
            _popups = popups;
        }

        /// <summary>The page this service belongs to; null for the application's own service.</summary>
        public Page Page { get; set; }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            try
            {
                await NavigateCoreAsync(name, parameters ?? new NavigationParameters());
                return new NavigationResult();
            }
            catch (Exception e)
            {
                return Failed($"navigating to '{name}'", e);
            }
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            try
            {
                await GoBackCoreAsync(parameters ?? new NavigationParameters());
                return new NavigationResult();
            }
            catch (Exception e)
            {
                return Failed("going back", e);
            }
        }

        /// <summary>Like Prism, a failure becomes the result; it is also written to stderr so it is seen.</summary>
        internal static INavigationResult Failed(string action, Exception e)
        {
            Console.Error.WriteLine($"Prism: {action} failed: {e}");
            return new NavigationResult(e);
        }

        static Application CurrentApplication =>
            Application.Current ?? throw new InvalidOperationException("There is no Application.Current to navigate in.");

        async Task NavigateCoreAsync(string path, INavigationParameters parameters)
        {
            var names = (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
                throw new ArgumentException($"'{path}' names no page.", nameof(path));
            var absolute = path.StartsWith("/", StringComparison.Ordinal);
            var app = CurrentApplication;

            // All pages are built before anything is shown, so a failure leaves the screen as it
            // was. Pages after a NavigationPage in the path become its stack.
            var pages = new List<Page>();
            NavigationPage open = null;
            foreach (var name in names)
            {
                var page = PageNavigationRegistry.CreatePage(name);
                if (open != null)
                {
                    await open.PushAsync(page, false);
                }
                else
                {
                    pages.Add(page);
                    open = page as NavigationPage;
                }
            }

            var first = pages[0];
            if (absolute)
                await ClearPopupsAsync(parameters);
            if (_popups.IsPopup(first))
            {
                PageUtilities.OnNavigatedFrom(_popups.Top ?? PageUtilities.GetTopPage(app.MainPage), parameters);
                await _popups.PushAsync(first);
            }
            else if (!absolute && HostNavigationPage(app) is NavigationPage host)
            {
                PageUtilities.OnNavigatedFrom(host.CurrentPage, parameters);
                await host.PushAsync(first);
            }
            else
            {
                var old = app.MainPage;
                PageUtilities.OnNavigatedFrom(PageUtilities.GetTopPage(old), parameters);
                app.MainPage = first;
                PageUtilities.Destroy(old);
            }

            // Further pages of a path like "A/B" go onto the NavigationPage that now holds the one before.
            for (var i = 1; i < pages.Count; i++)
            {
                var navigation = PageUtilities.FindNavigationPage(pages[i - 1])
                    ?? throw new InvalidOperationException($"'{names[i]}' cannot be pushed: '{pages[i - 1].GetType().Name}' is not inside a NavigationPage.");
                await navigation.PushAsync(pages[i]);
            }

            foreach (var page in pages)
                PageUtilities.OnNavigatedTo(page, parameters, newPages: true);
        }

        /// <summary>
        /// The NavigationPage that holds this service's page. For a page outside MainPage's tree
        /// (a popup) it is the one holding the visible page. Null for the application's service.
        /// </summary>
        NavigationPage HostNavigationPage(Application app)
        {
            if (Page == null)
                return null;
            var navigation = PageUtilities.FindNavigationPage(Page);
            if (navigation != null || IsShownInMainPage(app, Page))
                return navigation;
            return PageUtilities.FindNavigationPage(PageUtilities.GetVisiblePage(app.MainPage));
        }

        static bool IsShownInMainPage(Application app, Page page)
        {
            var root = PageUtilities.GetRootPage(page);
            return app.MainPage != null && (root == app.MainPage || app.MainPage.Navigation.ModalStack.Contains(root));
        }

        async Task GoBackCoreAsync(INavigationParameters parameters)
        {
            var app = CurrentApplication;
            var page = Page ?? _popups.Top ?? PageUtilities.GetVisiblePage(app.MainPage)
                ?? throw new InvalidOperationException("There is no page to go back from.");

            Page closed;
            if (_popups.Contains(page))
            {
                closed = page;
                PageUtilities.OnNavigatedFrom(closed, parameters);
                await _popups.RemoveAsync(closed, true);
            }
            else if (PageUtilities.FindNavigationPage(page) is NavigationPage navigation && navigation.Navigation.NavigationStack.Count > 1)
            {
                // The page on the stack that holds the caller (e.g. the TabbedPage of a tab).
                closed = page;
                while (closed.Parent != navigation)
                    closed = (Page)closed.Parent;
                PageUtilities.OnNavigatedFrom(closed, parameters);
                if (closed == navigation.CurrentPage)
                {
                    _popping++;
                    try { await navigation.PopAsync(); }
                    finally { _popping--; }
                }
                else
                    navigation.Navigation.RemovePage(closed);
            }
            else if (app.MainPage != null && app.MainPage.Navigation.ModalStack.LastOrDefault() is Page modal && modal == PageUtilities.GetRootPage(page))
            {
                closed = modal;
                PageUtilities.OnNavigatedFrom(closed, parameters);
                await app.MainPage.Navigation.PopModalAsync();
            }
            else
            {
                throw new InvalidOperationException($"'{page.GetType().Name}' has no page to go back to.");
            }

            PageUtilities.OnNavigatedTo(_popups.Top ?? PageUtilities.GetTopPage(app.MainPage), parameters, newPages: false);
            PageUtilities.Destroy(closed);
        }

        static int _popping;

        /// <summary>
        /// A page popped from a NavigationPage that Prism created, not by this service (the device's
        /// back button, or the app's own PopAsync): as Prism does, the popped page gets
        /// OnNavigatedFrom and Destroy, the page now shown OnNavigatedTo.
        /// </summary>
        internal static void OnSystemGoBack(NavigationPage navigation, Page popped)
        {
            if (_popping > 0)
                return;
            var parameters = new NavigationParameters();
            PageUtilities.OnNavigatedFrom(popped, parameters);
            PageUtilities.OnNavigatedTo(navigation.CurrentPage, parameters, newPages: false);
            PageUtilities.Destroy(popped);
        }

        /// <summary>Closes every popup; the page then on top gets OnNavigatedTo (for Prism.Plugin.Popups).</summary>
        internal async Task<INavigationResult> ClearPopupStackAsync(INavigationParameters parameters, bool animated)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                if (await ClearPopupsAsync(parameters, animated))
                    PageUtilities.OnNavigatedTo(PageUtilities.GetTopPage(CurrentApplication.MainPage), parameters, newPages: false);
                return new NavigationResult();
            }
            catch (Exception e)
            {
                return Failed("clearing the popup stack", e);
            }
        }

        /// <summary>Closes every popup, top first, with OnNavigatedFrom and Destroy.</summary>
        async Task<bool> ClearPopupsAsync(INavigationParameters parameters, bool animated = false)
        {
            var any = false;
            while (_popups.Top is Page popup)
            {
                any = true;
                PageUtilities.OnNavigatedFrom(popup, parameters);
                await _popups.RemoveAsync(popup, animated);
                PageUtilities.Destroy(popup);
            }
            return any;
        }
    }
}
