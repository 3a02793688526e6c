/*
 * Builds a page that, one second after construction, shows a tutorial popup over two of its
 * widgets unless that tutorial reports it has already been guided.
 */
using System.Collections.Generic;
using TorvoNex.Controls;
using static TorvoNex.Controls.TutorialView;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FlightReportPage : ContentPage
	{
		public FlightReportPage()
		{
			// This must run before the list is built, because it assigns the named widgets the
			// tutorial items refer to.
			InitializeComponent();
			var items = new List<TutsModel>
			{
				new TutsModel
				{
					Widget = tutreportmaskapaidari,
					Tooltip = "Pilih tanggal awal pencarian"
				},
				new TutsModel
				{
					Widget = tutreportmaskapaike,
					Tooltip = "Pilih tanggal akhir pencarian"
				}
			};
			var pops = new TutorialView(items, "report_airlines");
			Xamarin.Forms.Device.StartTimer(System.TimeSpan.FromSeconds(1), () =>
			{
				if (!pops.IsGuided)
				{
					this.Navigation.PushPopupAsync(pops);
				}

				// Returning false stops the timer, so the check and popup happen only once.
				return false;
			});
		}
	}
}
