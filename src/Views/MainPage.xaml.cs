/*
 * Xamarin.Forms page code-behind: builds the XAML layout, hides the refresh button, and offers a
 * helper that renders text struck through.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates btnRefresh.
            btnRefresh.IsVisible = false;
        }

        string ConvertToStrikethrough(string stringToChange)
        {
            var ret = "";

            foreach (char c in stringToChange)
            {
                ret = ret + String.Format("{0}\u0336", c);
            }

            return ret;
        }
    }
}
