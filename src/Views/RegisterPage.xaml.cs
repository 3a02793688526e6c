/*
 * Registration page code-behind: shows a label while its picker has no selection, and pushes a
 * login page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates selkel.
            selkel.SelectedIndexChanged += OnGenderPickerChanged;
        }
        void OnGenderPickerChanged(object sender, EventArgs e)
        {
            // An index of -1 means no selection, so the label shows only then.
            selkellabel.IsVisible = selkel.SelectedIndex < 0;
        }
        private void toLogin(object s, EventArgs e)
        {
            Navigation.PushAsync(new LoginPage());
        }
    }
}
