using System;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using TorvoNex.Services;
using TorvoNex.Views.Help;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Help
{
    /// <summary>
    /// Acts on the CommandParameter of a tapped Contact Us row: a phone number, "wa: " and a
    /// number, an e-mail address, a "www" address, "viewmap" or "chat".
    /// </summary>
    public class ContactUsPageViewModel : BindableBase
    {
        // The address ContactUsPage shows.
        const string Address = "Example Tower, Jl. Example no. 1, Example District, Example City, 00000";

        private DelegateCommand<string> _tapAction;
        public DelegateCommand<string> TapAction =>
            _tapAction ?? (_tapAction = new DelegateCommand<string>(OnTapActionExecuted));

        void OnTapActionExecuted(string action)
        {
            if (action == "viewmap")
                DependencyService.Get<IMapsTool>().SearchMap(Address, false, "PT. EXAMPLE HOLDINGS");
            else if (action == "chat")
                Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ChatWithCSPage()));
            else if (action.StartsWith("wa:"))
                Device.OpenUri(new Uri("https://wa.me/" + new string(action.Where(char.IsDigit).ToArray())));
            else if (action.Contains("@"))
                Device.OpenUri(new Uri("mailto:" + action));
            else if (action.StartsWith("www"))
                Device.OpenUri(new Uri("http://" + action));
            else
                Device.OpenUri(new Uri("tel:" + new string(action.Where(c => c == '+' || char.IsDigit(c)).ToArray())));
        }
    }
}
