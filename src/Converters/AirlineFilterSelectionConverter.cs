/*
 * Colors an airline filter chip from its selection flag. Selected items use the application's
 * "Accent" resource color and unselected items use light gray; ConvertBack turns the color back
 * into the flag.
 */
using System;
using System.Globalization;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    public class AirlineFilterSelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                // This lookup reads the application-wide resource dictionary on every conversion.
                // It needs an "Accent" entry that holds a Color.
                return (Color)Application.Current.Resources["Accent"];
            }
            else
            {
                return Color.LightGray;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only an exact LightGray match yields false, so any other color, not just the accent,
            // reads back as selected.
            if ((Color)value == Color.LightGray)
            {
                return false;
            }
            return true;
        }
    }
}
