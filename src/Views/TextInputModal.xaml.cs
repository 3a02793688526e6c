/*
 * Shows a popup asking for text and returns the entry as a task result; Choose opens it and the
 * button handler completes that task, then closes the popup.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views
{
    public partial class TextInputModal : PopupPage
    {
        
        TaskCompletionSource<string> _result;
        public TextInputModal()
        {
            InitializeComponent();
        }

        async void AturAdmin_Clicked(object sender, EventArgs e)
        {
            // Stops a repeated click from setting the result twice.
            if (!_result.Task.IsCompleted)
            {
                // Null text becomes an empty string.
                _result.SetResult(InputNum.Text ?? "");
                await Application.Current.MainPage.Navigation.PopPopupAsync();
            }
        }

        public Task<string> Choose()
        {
            Application.Current.MainPage.Navigation.PushPopupAsync(this);
            _result = new TaskCompletionSource<string>();
            return _result.Task;
        }
    }
}
