using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Views.Flight
{
    public partial class FlightDetailReportPage : ContentPage
    {
        /// <summary>
        /// The factory runs once per row, so every row gets its own views instead of sharing one
        /// set.
        /// </summary>
        private static DataTemplate CreateNameRowTemplate() => new DataTemplate(CreateNameRow);

        private static View CreateNameRow()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(0, 5, 0, 5),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(6) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(10) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var captionLabel = new Label
            {
                Text = "Nama",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            grid.Children.Add(captionLabel);

            var nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.FromHex("#555555")
            };
            nameLabel.SetBinding(Label.TextProperty, "FullName");
            // Column 2 sits past the fixed 10-unit gap column, and the text binds to FullName on
            // each row's item.
            Grid.SetColumn(nameLabel, 2);
            grid.Children.Add(nameLabel);

            var separator = new BoxView
            {
                Color = Color.FromHex("#EEEEEE"),
                Margin = new Thickness(0, 5, 0, 0)
            };
            // Row 1 is 6 units high, so the 5-unit top margin leaves a 1-unit separator line.
            Grid.SetRow(separator, 1);
            Grid.SetColumnSpan(separator, 4);
            grid.Children.Add(separator);

            return grid;
        }
    }
}
