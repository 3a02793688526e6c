/*
 * Colors a train passenger entry with the Accent resource when its TravelerSeat is selected and
 * with Primary otherwise, including for null.
 */
using System;
using System.Globalization;
using TorvoNex.Models.Train;
using Xamarin.Forms;

namespace TorvoNex.Converters.Train
{
    public class TrainPassengerColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var seat = (TravelerSeat) value;

            if (seat == null) return (Color) Application.Current.Resources["Primary"];
            return seat.IsSelected ? (Color) Application.Current.Resources["Accent"] : (Color) Application.Current.Resources["Primary"];

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = (Color) value;
            // Only Gray gives IsSelected false. Convert never produces Gray, so every color it
            // returns maps back to true.
            return new TravelerSeat {IsSelected = color != Color.Gray};
        }
    }
}
