#pragma warning disable 1591

using FFImageLoading.Forms;
using Xamarin.Forms;

namespace TorvoNex.Views.Flight {

	public partial class FlightDetailReportPage : ContentPage {

		private sealed partial class dr {

			/// <summary>
			/// Builds a fresh card tree on each call, so every item gets its own controls. All
			/// bindings resolve against the item set as BindingContext.
			/// </summary>
			internal object LoadDataTemplate() {
				var grid = new Grid {
					Padding = new Thickness(5, 5, 5, 10),
					ColumnSpacing = 15D,
					RowSpacing = 0D,
					BackgroundColor = Color.White
				};
				// Rows from top: times, stations, dates, then the detail block.
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// Column 0 holds the logo, 1 departure, 2 the plane icon and 3 arrival. The fixed
				// 50 and 40 keep the icon between the two Auto columns.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				// Scale shrinks the rendered logo to 80% without shrinking its layout slot, which
				// leaves a margin inside the 50-unit column.
				var logoImage = new CachedImage { Scale = 0.8 };
				logoImage.SetBinding(CachedImage.SourceProperty, new Binding("AirlineLogo"));
				// Spans the time and station rows so the logo sits beside both. The column
				// defaults to 0.
				Grid.SetRowSpan(logoImage, 2);
				grid.Children.Add(logoImage);

				var departureTimeLabel = new Label {
					FontSize = 19D,
					FontAttributes = FontAttributes.Bold,
					TextColor = new Color(0.0666666701436043D, 0.0666666701436043D, 0.0666666701436043D, 1D)
				};
				Grid.SetColumn(departureTimeLabel, 1);
				var departureTimeText = new FormattedString();
				var departureTimeSpan = new Span();
				// Etd feeds both this 24-hour time (e.g. 14:05) and the row-2 date. Changing the
				// bound property here without changing it there splits the card.
				departureTimeSpan.SetBinding(Span.TextProperty, new Binding("Etd", stringFormat: "{0:HH:mm}"));
				departureTimeText.Spans.Add(departureTimeSpan);
				// The suffix is fixed text. Nothing here converts time zones, so Etd must already
				// hold local time.
				var departureZoneSpan = new Span {
					Text = " LT",
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Span))
				};
				departureTimeText.Spans.Add(departureZoneSpan);
				departureTimeLabel.FormattedText = departureTimeText;
				grid.Children.Add(departureTimeLabel);

				var planeImage = new Image {
					Source = ImageSource.FromFile("icon_plane.png"),
					WidthRequest = 15D,
					HeightRequest = 15D,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(planeImage, 2);
				grid.Children.Add(planeImage);

				var arrivalTimeLabel = new Label {
					FontSize = 19D,
					FontAttributes = FontAttributes.Bold,
					TextColor = new Color(0.0666666701436043D, 0.0666666701436043D, 0.0666666701436043D, 1D)
				};
				Grid.SetColumn(arrivalTimeLabel, 3);
				var arrivalTimeText = new FormattedString();
				var arrivalTimeSpan = new Span();
				arrivalTimeSpan.SetBinding(Span.TextProperty, new Binding("Eta", stringFormat: "{0:HH:mm}"));
				arrivalTimeText.Spans.Add(arrivalTimeSpan);
				var arrivalZoneSpan = new Span {
					Text = " LT",
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Span))
				};
				arrivalTimeText.Spans.Add(arrivalZoneSpan);
				arrivalTimeLabel.FormattedText = arrivalTimeText;
				grid.Children.Add(arrivalTimeLabel);

				var departureStationLabel = new Label();
				departureStationLabel.SetBinding(Label.TextProperty, new Binding("Std"));
				Grid.SetRow(departureStationLabel, 1);
				Grid.SetColumn(departureStationLabel, 1);
				departureStationLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				departureStationLabel.HorizontalTextAlignment = TextAlignment.Center;
				departureStationLabel.TextColor = new Color(0.2666666805744171D, 0.2666666805744171D, 0.2666666805744171D, 1D);
				grid.Children.Add(departureStationLabel);

				var arrivalStationLabel = new Label();
				arrivalStationLabel.SetBinding(Label.TextProperty, new Binding("Sta"));
				Grid.SetRow(arrivalStationLabel, 1);
				Grid.SetColumn(arrivalStationLabel, 3);
				arrivalStationLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				arrivalStationLabel.HorizontalTextAlignment = TextAlignment.Center;
				arrivalStationLabel.TextColor = new Color(0.2666666805744171D, 0.2666666805744171D, 0.2666666805744171D, 1D);
				grid.Children.Add(arrivalStationLabel);

				var departureDateLabel = new Label();
				// MMM follows the current culture, so the month name changes with the device
				// language.
				departureDateLabel.SetBinding(Label.TextProperty, new Binding("Etd", stringFormat: "{0:dd MMM yy}"));
				Grid.SetRow(departureDateLabel, 2);
				Grid.SetColumn(departureDateLabel, 1);
				departureDateLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
				departureDateLabel.HorizontalTextAlignment = TextAlignment.Center;
				departureDateLabel.TextColor = new Color(0.2666666805744171D, 0.2666666805744171D, 0.2666666805744171D, 1D);
				grid.Children.Add(departureDateLabel);

				var arrivalDateLabel = new Label();
				arrivalDateLabel.SetBinding(Label.TextProperty, new Binding("Eta", stringFormat: "{0:dd MMM yy}"));
				Grid.SetRow(arrivalDateLabel, 2);
				Grid.SetColumn(arrivalDateLabel, 3);
				arrivalDateLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
				arrivalDateLabel.HorizontalTextAlignment = TextAlignment.Center;
				arrivalDateLabel.TextColor = new Color(0.2666666805744171D, 0.2666666805744171D, 0.2666666805744171D, 1D);
				grid.Children.Add(arrivalDateLabel);

				var detailGrid = new Grid {
					Padding = new Thickness(10, 5, 10, 0),
					RowSpacing = 1D
				};
				// Placed in row 3, below the times, stations and dates.
				Grid.SetRow(detailGrid, 3);
				Grid.SetColumnSpan(detailGrid, 5);
				detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				// Added without a row or column, so it lands in cell (0,0), the Auto column. The
				// Star column stays empty and takes the rest of the width.
				var detailStack = new StackLayout { Spacing = 0D };

				var airlineNameLabel = new Label();
				airlineNameLabel.SetBinding(Label.TextProperty, new Binding("AirlineName"));
				airlineNameLabel.VerticalTextAlignment = TextAlignment.Center;
				airlineNameLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				airlineNameLabel.TextColor = new Color(0.4000000059604645D, 0.4000000059604645D, 0.4000000059604645D, 1D);
				detailStack.Children.Add(airlineNameLabel);

				var flightNumberLabel = new Label();
				flightNumberLabel.SetBinding(Label.TextProperty, new Binding("FlightNumber"));
				flightNumberLabel.VerticalTextAlignment = TextAlignment.Center;
				flightNumberLabel.FontSize = 11D;
				flightNumberLabel.TextColor = new Color(0.5333333611488342D, 0.5333333611488342D, 0.5333333611488342D, 1D);
				detailStack.Children.Add(flightNumberLabel);

				var bookingCodeLabel = new Label {
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
				};
				var bookingCodeText = new FormattedString();
				// This caption span sets no size, so it takes the label's Micro size. The code
				// span below sets the same size explicitly, so both match.
				var bookingCodeCaptionSpan = new Span {
					Text = "Kode Booking: ",
					TextColor = new Color(0.20000000298023224D, 0.20000000298023224D, 0.20000000298023224D, 1D)
				};
				bookingCodeText.Spans.Add(bookingCodeCaptionSpan);
				var bookingCodeSpan = new Span();
				bookingCodeSpan.SetBinding(Span.TextProperty, new Binding("Pnr"));
				bookingCodeSpan.FontAttributes = FontAttributes.Bold;
				bookingCodeSpan.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Span));
				bookingCodeSpan.TextColor = Color.Green;
				bookingCodeText.Spans.Add(bookingCodeSpan);
				bookingCodeLabel.FormattedText = bookingCodeText;
				detailStack.Children.Add(bookingCodeLabel);

				detailGrid.Children.Add(detailStack);
				grid.Children.Add(detailGrid);
				return grid;
			}
		}
	}
}
