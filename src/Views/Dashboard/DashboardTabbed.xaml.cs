/*
 * Dashboard tab page that stores itself in a static property when built and broadcasts the
 * selected tab's index whenever the tab changes.
 */
using Prism.Navigation;
using TorvoNex.Controls;
using TorvoNex.Models;
using TorvoNex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardTabbed : BottomNavTabPage
    {
        public static DashboardTabbed GlobalTabbedPage { get; internal set; }

        public DashboardTabbed()
        {
            // Each new instance replaces the previous reference.
            GlobalTabbedPage = this;
            InitializeComponent();
            CurrentPageChanged += (sndr, evt) =>
            {
                // Sends the zero-based index, e.g. 2 for the third tab.
                MessagingCenter.Send(this, "tabchanged", Children.IndexOf(CurrentPage));
            };
        }
    }
}
