namespace TorvoNex.Views.Tours
{
	using Xamarin.Forms;

	public partial class TourIssuedPage : ContentPage
	{
		public TourIssuedPage()
		{
			// Loads the XAML layout; without this call the page stays empty.
			this.InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}
	}
}
