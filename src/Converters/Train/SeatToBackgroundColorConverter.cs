/*
 * Picks a seat cell's background color from its Type, Available, IsSelected and IsActive flags,
 * reading Accent and Primary from application resources. The if-chain is ordered, so the first
 * matching branch wins, and any combination that matches none stays LightGray. ConvertBack builds
 * a new Seat with only Available and IsSelected set from the color.
 */
using System;
using System.Globalization;
using Prism;
using TorvoNex.Models.Train;
using Xamarin.Forms;

namespace TorvoNex.Converters.Train
{
    public class SeatToBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var seat = (Seat) value;
            Color color = Color.LightGray;
            // A null seat, such as an empty binding, gets the LightGray default.
            if (seat == null)
            {
                return color;
            }

            // Type 1 that is available, unselected and inactive gets white.
            if (seat.Type == 1 && seat.Available && !seat.IsSelected && !seat.IsActive)
            {
                color = Color.White;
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
                // The resource indexer throws if the key is missing, and the cast requires the
                // entry to be a Color.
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

        /// <summary>
        /// Picks a seat cell's border color from the same flag combinations as the background
        /// converter, except that an available, unselected, inactive Type 1 seat gets the Primary
        /// border instead of white. Branches are tested in order, and anything unmatched stays
        /// LightGray. ConvertBack returns a new Seat with only Available and IsSelected set.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = (Color) value;
            var seat = new Seat();
            // Colors not listed here, such as Transparent or Primary, give a Seat with default
            // fields.
            if (color == Color.White)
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
