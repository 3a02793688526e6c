/*
 * Builds the train report page and, one second after construction, pushes a tutorial popup
 * pointing at its two date controls, unless the tutorial reports it has already been guided.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorvoNex.Controls;
using static TorvoNex.Controls.TutorialView;
using Rg.Plugins.Popup.Extensions;

namespace TorvoNex.Views.Train
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainReportPage : ContentPage
    {
        public TrainReportPage()
        {
            InitializeComponent();
                // The widget fields are assigned by InitializeComponent, so this list must be
                // built after that call.
                var tuts = new List<TutsModel>()
                {
                    new TutsModel(){Widget = tutreporttraindari, Tooltip =  "Pilih tanggal awal pencarian"},
                    new TutsModel(){Widget = tutreporttrainke, Tooltip =  "Pilih tanggal akhir pencarian"},
                };
                var pops = new TutorialView(tuts, "report_train");
                // Returning false stops the timer, so this check runs only once.
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    if(pops.IsGuided == false)
                    {
                        // The push is not awaited, so the timer callback returns without waiting
                        // for the popup to appear.
                        Navigation.PushPopupAsync(pops);
                    }
                    return false;
                });
        }

    }
}
