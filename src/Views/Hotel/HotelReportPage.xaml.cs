/*
 * Builds the hotel report page, turns off row selection in its history list, and after a
 * one-second delay shows a tutorial popup that walks through two widgets with tooltips, unless
 * that tutorial reports it has already guided.
 */
using TorvoNex.Controls;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Hotel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelReportPage : ContentPage
    {
        public HotelReportPage()
        {
            InitializeComponent();
            // History rows are display-only, so taps neither select nor highlight them.
            LsHistory.SelectionMode = ListViewSelectionMode.None;

            var tuts = new List<TutorialView.TutsModel>
            {
              new TutorialView.TutsModel
              {
                Widget = tutreporthoteldari,
                Tooltip = "Pilih tanggal awal pencarian",
              },
              new TutorialView.TutsModel
              {
                Widget = tutreporthotelke,
                Tooltip = "Pilih tanggal akhir pencarian",
              }
            };
            var pops = new TutorialView(tuts, "report_hotel");
            // The timer callback runs once because it returns false.
            Device.StartTimer(System.TimeSpan.FromSeconds(1), () => {
                if (!pops.IsGuided)
                    this.Navigation.PushPopupAsync(pops);
                return false;
            });
        }
    }
}
