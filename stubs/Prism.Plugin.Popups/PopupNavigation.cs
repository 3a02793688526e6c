// Stand-in for Prism.Plugin.Popups: RegisterPopupNavigationService and ClearPopupStackAsync, which
// let Prism navigation put Rg.Plugins.Popup pages on the popup stack.
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Navigation;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Prism.Plugin.Popups
{
    public static class PopupRegistrationExtensions
    {
        /// <summary>From now on navigation shows PopupPage targets on the Rg popup stack and GoBackAsync closes them there.</summary>
        public static void RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            ((IContainerExtension)containerRegistry).RegisterSingleton(typeof(IPopupHost), typeof(RgPopupHost));
        }
    }

    /// <summary>The popup stack of Rg.Plugins.Popup.</summary>
    internal sealed class RgPopupHost : IPopupHost
    {
        static PopupNavigation Popups => PopupNavigation.Instance;

        public Page Top => Popups.PopupStack.LastOrDefault();

        public bool IsPopup(Page page) => page is PopupPage;

        public bool Contains(Page page) => page is PopupPage popup && Popups.PopupStack.Contains(popup);

        public Task PushAsync(Page page) => Popups.PushAsync((PopupPage)page);

        public Task RemoveAsync(Page page, bool animated) => Popups.RemovePageAsync((PopupPage)page, animated);
    }
}

namespace Prism.Navigation
{
    public static class PopupNavigationExtensions
    {
        /// <summary>Closes every popup (OnNavigatedFrom, Destroy); the page left on top gets OnNavigatedTo.</summary>
        public static Task<INavigationResult> ClearPopupStackAsync(this INavigationService navigationService, INavigationParameters parameters = null, bool animated = true)
        {
            return ((PageNavigationService)navigationService).ClearPopupStackAsync(parameters, animated);
        }
    }
}
