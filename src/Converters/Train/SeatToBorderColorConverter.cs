/*
 * Picks a seat cell's border color from the same flag combinations as the background converter,
 * except that an available, unselected, inactive Type 1 seat gets the Primary border instead of
 * white. Branches are tested in order, and anything unmatched stays LightGray. ConvertBack returns
 * a new Seat with only Available and IsSelected set.
 */
using System;
using System.Globalization;
using TorvoNex.Models.Train;
using Xamarin.Forms;

namespace TorvoNex.Converters.Train
{
    public class SeatToBorderColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var seat = (Seat) value;
            Color color = Color.LightGray;
            // A null seat gets the LightGray default.
            if (seat == null) return color;

            if (seat.Type == 1 && seat.Available && !seat.IsSelected && !seat.IsActive)
            {
                color = (Color) Application.Current.Resources["Primary"];
            }
            else if (seat.Type == 1 && !seat.Available && !seat.IsActive && !seat.IsSelected)
            {
                color = Color.LightGray;
            }
            else if (seat.Type == -1)
            {
                color = Color.Transparent;
            }
            else if (seat.Type == 1 && seat.IsActive && !seat.Available && seat.IsSelected)
            {
                // The resource lookup throws if Accent is missing or is not a Color.
                color = (Color) Application.Current.Resources["Accent"];
            }
            else if (seat.Type == 1 && !seat.IsActive && !seat.Available && seat.IsSelected)
            {
                color = (Color) Application.Current.Resources["Primary"];
            }
            else if (seat.Type == 0)
            {
                color = Color.Transparent;
            }

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = (Color) value;
            var seat = new Seat();
            // Primary is tested first, so it always yields Available true, even though Convert
            // also produces Primary for selected, inactive, unavailable seats.
            if (color == (Color) Application.Current.Resources["Primary"])
            {
                seat.Available = true;
            }
            else if (color == Color.LightGray)
            {
                seat.Available = false;
            }
            else if (color == (Color) Application.Current.Resources["Accent"])
            {
                seat.Available = true;
                seat.IsSelected = true;
            }

            return seat;
        }
    }
}
