using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// The opposite of EmptyToBoolConverter: true for null or a blank string, e.g. to show a hint
    /// while nothing is picked.
    /// </summary>
    public class NegativeEmptyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !EmptyToBoolConverter.IsFilled(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
