/*
 * Shows the purchase history list with row selection off and, one second after the page is built,
 * pushes a popup tutorial for the tutreportpulsadari and tutreportpulsake widgets unless that
 * tutorial's IsGuided flag is set.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Multilingual;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
using TorvoNex.Controls;
using TorvoNex.ViewModels.PPOB;
using TorvoNex.Views.PPOB;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TorvoNex.Views.PPOB
{
	public partial class PurchaseHistoryPage : ContentPage
	{
		public PurchaseHistoryPage()
		{
			InitializeComponent();
            // Rows are display-only, so tapping one selects nothing.
            LsHistory.SelectionMode = ListViewSelectionMode.None;
            var list = new List<TutorialView.TutsModel>
            {
                new TutorialView.TutsModel{ Widget = tutreportpulsadari , Tooltip = "Pilih tanggal awal pencarian"},
                new TutorialView.TutsModel{ Widget = tutreportpulsake , Tooltip = "Pilih tanggal akhir pencarian"}
            };

            TutorialView pops = new TutorialView(list, "report_ppob");

            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                // IsGuided is read when the timer fires, not at construction.
                if (!pops.IsGuided)
                {
                    // The push is not awaited and its task is discarded.
                    _ = Navigation.PushPopupAsync(pops, true);
                }
                // Returning false stops the timer after this single run.
                return false;
            });
        }
	}
}
