using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// For an amount typed into an Entry (two-way): the number shows as "1.500.000" and the typed
    /// text goes back as a number, so the dots are put in again as the user types.
    /// </summary>
    public class InputCurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Zero shows as an empty entry, so the placeholder shows and a cleared entry stays
            // empty instead of turning into "0".
            var text = RupiahFormatConverter.Format(value);
            return text == "0" ? "" : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A long; the binding converts it to the source's number type.
            return RupiahFormatConverter.ParseDigits(value);
        }
    }
}
