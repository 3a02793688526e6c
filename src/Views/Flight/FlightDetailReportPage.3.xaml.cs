using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
    public partial class FlightDetailReportPage : ContentPage
    {
        /// <summary>
        /// Builds one flight card and returns a new tree of views on every call. None of the
        /// bindings sets a source, so each resolves against the BindingContext that the returned
        /// grid receives and passes down to its children.
        /// </summary>
        private static object LoadDataTemplate()
        {
            // Scale shrinks only the drawn image, and layout still reserves the full cell. In the
            // 50-wide column 0, the logo draws at about 40 wide.
            var airlineLogo = new CachedImage
            {
                Scale = 0.8
            };
            airlineLogo.SetBinding(CachedImage.SourceProperty, new Binding("AirlineLogo"));
            // Spanning rows 0 and 1 keeps the logo beside both the times and the scheduled times.
            Grid.SetRowSpan(airlineLogo, 2);

            var departureTimeSpan = new Span();
            // Etd feeds both this time and the date in row 2. For a departure at 14:05 on 5 Mar
            // 2024, this shows "14:05" and the date label shows "05 Mar 24".
            departureTimeSpan.SetBinding(Span.TextProperty, new Binding("Etd", stringFormat: "{0:HH:mm}"));
            var departureTimeLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("19"),
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                TextColor = new Color(0.06666667014360428, 0.06666667014360428, 0.06666667014360428, 1),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        departureTimeSpan,
                        new Span
                        {
                            Text = " LT",
                            FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro")
                        }
                    }
                }
            };
            Grid.SetColumn(departureTimeLabel, 1);

            var planeIcon = new Image
            {
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("icon_plane.png"),
                WidthRequest = 15,
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Column 2 has a fixed width of 40, so the centered 15×15 icon leaves the same gap
            // between the two times on every card.
            Grid.SetColumn(planeIcon, 2);

            var arrivalTimeSpan = new Span();
            arrivalTimeSpan.SetBinding(Span.TextProperty, new Binding("Eta", stringFormat: "{0:HH:mm}"));
            var arrivalTimeLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("19"),
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                TextColor = new Color(0.06666667014360428, 0.06666667014360428, 0.06666667014360428, 1),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        arrivalTimeSpan,
                        new Span
                        {
                            Text = " LT",
                            FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro")
                        }
                    }
                }
            };
            Grid.SetColumn(arrivalTimeLabel, 3);

            var scheduledDepartureLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1)
            };
            // Std has no string format, so it is shown as the value's own text, unlike Etd and
            // Eta.
            scheduledDepartureLabel.SetBinding(Label.TextProperty, new Binding("Std"));
            Grid.SetRow(scheduledDepartureLabel, 1);
            Grid.SetColumn(scheduledDepartureLabel, 1);

            var scheduledArrivalLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1)
            };
            scheduledArrivalLabel.SetBinding(Label.TextProperty, new Binding("Sta"));
            Grid.SetRow(scheduledArrivalLabel, 1);
            Grid.SetColumn(scheduledArrivalLabel, 3);

            var departureDateLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1)
            };
            // The month abbreviation follows the current culture, so "05 Mar 24" can read
            // differently under another device language.
            departureDateLabel.SetBinding(Label.TextProperty, new Binding("Etd", stringFormat: "{0:dd MMM yy}"));
            Grid.SetRow(departureDateLabel, 2);
            Grid.SetColumn(departureDateLabel, 1);

            var arrivalDateLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1)
            };
            arrivalDateLabel.SetBinding(Label.TextProperty, new Binding("Eta", stringFormat: "{0:dd MMM yy}"));
            Grid.SetRow(arrivalDateLabel, 2);
            Grid.SetColumn(arrivalDateLabel, 3);

            var airlineNameLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.4000000059604645, 0.4000000059604645, 0.4000000059604645, 1)
            };
            airlineNameLabel.SetBinding(Label.TextProperty, new Binding("AirlineName"));

            var flightNumberLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11"),
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = new Color(0.5333333611488342, 0.5333333611488342, 0.5333333611488342, 1)
            };
            flightNumberLabel.SetBinding(Label.TextProperty, new Binding("FlightNumber"));

            var bookingCodeSpan = new Span
            {
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
                TextColor = Color.Green
            };
            // Pnr fills only the green bold span, so the fixed prefix before it keeps its own
            // gray.
            bookingCodeSpan.SetBinding(Span.TextProperty, new Binding("Pnr"));
            var bookingCodeLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "Kode Booking: ",
                            TextColor = new Color(0.20000000298023224, 0.20000000298023224, 0.20000000298023224, 1)
                        },
                        bookingCodeSpan
                    }
                }
            };

            // Only the StackLayout is placed in this grid. Because it sets no row or column, it
            // fills row 0, column 0, which has Auto width, and the second row and the * column
            // stay empty.
            var detailGrid = new Grid
            {
                Padding = new Thickness(10, 5, 10, 0),
                RowSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                    }
                },
                Children =
                {
                    new StackLayout
                    {
                        // Zero spacing stacks the airline name, flight number and booking code as
                        // tight lines.
                        Spacing = 0,
                        Children =
                        {
                            airlineNameLabel,
                            flightNumberLabel,
                            bookingCodeLabel
                        }
                    }
                }
            };
            // Row 3 is the fourth Auto row, below the times, the scheduled times and the dates.
            Grid.SetRow(detailGrid, 3);
            Grid.SetColumnSpan(detailGrid, 5);

            // The grid has four Auto rows and columns of 50, Auto, 40 and Auto. A child's cell
            // comes only from the Grid.SetRow/SetColumn calls above, and a child with no such call
            // sits in row 0, column 0. The order of Children sets only which view draws on top.
            return new Grid
            {
                Padding = new Thickness(5, 5, 5, 10),
                ColumnSpacing = 15,
                RowSpacing = 0,
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new RowDefinition
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("50")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    }
                },
                Children =
                {
                    airlineLogo,
                    departureTimeLabel,
                    planeIcon,
                    arrivalTimeLabel,
                    scheduledDepartureLabel,
                    scheduledArrivalLabel,
                    departureDateLabel,
                    arrivalDateLabel,
                    detailGrid
                }
            };
        }
    }
}
