using System.Collections.Generic;
using TorvoNex.Models.APIModels.Hotel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Hotel
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HotelSelectionPage : ContentPage
	{
		/// <summary>
		/// Static, so every page instance and other code in the assembly share one list, which
		/// starts empty rather than null.
		/// </summary>
		internal static List<HotelCity> CityHotels = new List<HotelCity>();
		internal static List<HotelCity> CityHotels_Intl = new List<HotelCity>();

		public HotelSelectionPage()
		{
			// Loads the page's compiled XAML; named controls stay null until this returns.
			InitializeComponent();
		}
	}
}
