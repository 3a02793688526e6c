// Stand-in for Prism's IPageDialogService / PageDialogService (Prism.Services): alerts and action
// sheets shown through the current page's DisplayAlert / DisplayActionSheet.
using System;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        /// <summary>True when the accept button was chosen.</summary>
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        /// <summary>The text of the chosen button.</summary>
        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    internal class PageDialogService : IPageDialogService
    {
        readonly IPopupHost _popups;

        public PageDialogService(IPopupHost popups)
        {
            _popups = popups;
        }

        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            CurrentPage().DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            CurrentPage().DisplayAlert(title, message, acceptButton, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons) =>
            CurrentPage().DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);

        /// <summary>The top popup, else the page the user sees in MainPage.</summary>
        Page CurrentPage() =>
            _popups.Top ?? PageUtilities.GetVisiblePage(Application.Current?.MainPage)
            ?? throw new InvalidOperationException("There is no page to show the dialog on.");
    }
}
