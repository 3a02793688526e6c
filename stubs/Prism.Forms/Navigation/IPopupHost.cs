// Stand-in for the popup hook of Prism's navigation (Prism.Navigation): the popup stack the
// navigation and dialog services use. Prism.Plugin.Popups registers the real one.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Navigation
{
    internal interface IPopupHost
    {
        /// <summary>The topmost popup, or null.</summary>
        Page Top { get; }

        /// <summary>Whether the page is shown as a popup rather than pushed.</summary>
        bool IsPopup(Page page);

        /// <summary>Whether the page is on the popup stack now.</summary>
        bool Contains(Page page);

        Task PushAsync(Page page);

        Task RemoveAsync(Page page, bool animated);
    }

    /// <summary>Used until a popup plugin is registered: no page is a popup.</summary>
    internal sealed class NoPopupHost : IPopupHost
    {
        public Page Top => null;

        public bool IsPopup(Page page) => false;

        public bool Contains(Page page) => false;

        public Task PushAsync(Page page) => Task.CompletedTask;

        public Task RemoveAsync(Page page, bool animated) => Task.CompletedTask;
    }
}
