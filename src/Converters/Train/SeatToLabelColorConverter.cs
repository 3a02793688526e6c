/*
 * Picks a seat label's text color: Type -1 gives gray, a selected Type 1 seat gives white, and
 * everything else, including null, is transparent. ConvertBack sets Type and IsSelected from those
 * two colors.
 */
using System;
using System.Globalization;
using TorvoNex.Models.Train;
using Xamarin.Forms;

namespace TorvoNex.Converters.Train
{
    public class SeatToLabelColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var seat = (Seat) value;
            var color = Color.Transparent;
            if (seat == null) return color;
            if (seat.Type == -1)
            {
                color = Color.Gray;
            }
            else if (seat.Type == 1 && seat.IsSelected)
            {
                color = Color.White;
            }

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = (Color) value;
            var seat = new Seat();
            // Any other color gives a default Seat.
            if (color == Color.White)
            {
                seat.Type = 1;
                seat.IsSelected = true;
            }
            else if (color == Color.Gray)
            {
                seat.Type = -1;
            }

            return seat;
        }
    }
}
