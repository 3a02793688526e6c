/*
 * Code-behind for the flight search results page. It clears each ticket row selection, passes
 * sort-row taps to the view model, and swaps between the filter and sort panels so that at most
 * one of them is visible.
 */
using System;
using TorvoNex.Models.Flight;
using TorvoNex.ViewModels.Flight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlightSearchResult : ContentPage
    {
        public FlightSearchResult()
        {
            InitializeComponent();

            // Clearing the selection means a row never stays highlighted, so tapping the same
            // ticket again is registered as a new selection.
            TicketLs.ItemSelected += (sndr, arg) => {
                (sndr as ListView).SelectedItem = null;
            };

            // A sort row only marks the order; SELESAI (DoSortBy) applies it.
            SortList.ItemTapped += (sndr, arg) => {
                ((FlightSearchResultViewModel)BindingContext).OnSortBySelected((ListView)sndr, (AirlineFilter)arg.Item);
            };
        }

        void Filter_Clicked(object sender, EventArgs e)
        {
            SortPanel.IsVisible = false;
            FilterPanel.IsVisible = true;
        }

        void Sort_Clicked(object sender, EventArgs e)
        {
            FilterPanel.IsVisible = false;
            SortPanel.IsVisible = true;
        }

        void ClosePanels(object sender, EventArgs e)
        {
            FilterPanel.IsVisible = false;
            SortPanel.IsVisible = false;
        }
    }
}
