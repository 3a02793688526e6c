using Xamarin.Forms;

namespace TorvoNex.Views.Train
{
	public partial class TrainTicketDetailPage : ContentPage
	{
		private DataTemplate CreatePassengerTemplate()
		{
			// The factory runs once per passenger row, so each row gets its own views and
			// bindings.
			return new DataTemplate(() =>
			{
				var passengerLayout = new StackLayout
				{
					Spacing = 1d
				};

				// The header reads as formatted Ages, a space, then Index. Each value needs its
				// own span to bind.
				var headerText = new FormattedString();
				var agesSpan = new Span();
				agesSpan.SetBinding(Span.TextProperty, new Binding("Ages", stringFormat: "Penumpang {0}"));
				headerText.Spans.Add(agesSpan);
				headerText.Spans.Add(new Span { Text = " " });
				var indexSpan = new Span();
				indexSpan.SetBinding(Span.TextProperty, new Binding("Index"));
				headerText.Spans.Add(indexSpan);

				var headerLabel = new Label
				{
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
					TextColor = Color.FromHex("#444444"),
					FormattedText = headerText
				};
				passengerLayout.Children.Add(headerLabel);

				var nameLabel = new Label
				{
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
				};
				nameLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: FindConverter("Uppercase")));
				passengerLayout.Children.Add(nameLabel);

				var identityLabel = new Label
				{
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					TextColor = Color.FromHex("#777777")
				};
				identityLabel.SetBinding(Label.TextProperty, new Binding("IdentityNumber", converter: FindConverter("Uppercase")));
				passengerLayout.Children.Add(identityLabel);

				// The 5-unit bottom margin separates passengers, since stack spacing is only 1.
				var seatLabel = new Label
				{
					Margin = new Thickness(0d, 0d, 0d, 5d),
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					TextColor = Color.FromHex("#555555")
				};
				seatLabel.SetBinding(Label.TextProperty, new Binding("Seat.Departure.FormatedSeat", stringFormat: "Kursi: {0}"));
				passengerLayout.Children.Add(seatLabel);

				return passengerLayout;
			});
		}

		/// <summary>
		/// Page resources win over application resources. A key in neither throws, and a
		/// non-converter value fails the cast.
		/// </summary>
		private IValueConverter FindConverter(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var pageValue))
				return (IValueConverter)pageValue;
			return (IValueConverter)Application.Current.Resources[key];
		}
	}
}
