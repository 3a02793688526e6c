using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Shows an amount with "." between thousands, e.g. 1234567 gives "1.234.567". Takes any number
    /// or a numeric string ("10000", "10000.00"); fractions are rounded away. The caller's
    /// StringFormat adds the "IDR"/"Rp" prefix, so none is added here.
    /// </summary>
    public class RupiahFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Format(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ParseDigits(value);
        }

        /// <summary>
        /// Null gives "", and a string that is not a number is returned unchanged.
        /// </summary>
        internal static string Format(object value)
        {
            decimal amount;
            if (value == null)
                return "";
            if (value is string text)
            {
                if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
                    return text;
            }
            else
            {
                amount = System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            return amount.ToString("#,0", CultureInfo.InvariantCulture).Replace(',', '.');
        }

        /// <summary>
        /// Keeps only the digits, so "1.500.000" gives 1500000; no digits give 0.
        /// </summary>
        internal static long ParseDigits(object value)
        {
            long.TryParse(new string($"{value}".Where(char.IsDigit).ToArray()), out var amount);
            return amount;
        }
    }
}
