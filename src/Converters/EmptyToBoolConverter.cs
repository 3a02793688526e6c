using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// True when there is a value: null and blank strings give false, anything else (such as a
    /// picker's SelectedItem) gives true.
    /// </summary>
    public class EmptyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsFilled(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }

        internal static bool IsFilled(object value)
        {
            return value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
        }
    }
}
