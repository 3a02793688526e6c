/*
 * Maps a PPOB transaction status to a display color for XAML bindings: Pending gives orange, while
 * Success and Failed each give a fixed hex color.
 */
using System;
using System.Globalization;
using TorvoNex.Models.PPOB;
using Xamarin.Forms;

namespace TorvoNex.Converters.PPOB
{
    public class StatusToColorConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: value must be a boxed Statuses, and null or another type throws.
            var status = (PPOBTransaction.Statuses) value;
            // Orange is also the fallback for any status outside the three cases.
            Color color = Color.Orange;
            switch (status)
            {
                case PPOBTransaction.Statuses.Pending:
                    color = Color.Orange;
                    break;
                case PPOBTransaction.Statuses.Success:
                    color = Color.FromHex("#159B0C");
                    break;
                case PPOBTransaction.Statuses.Failed:
                    color = Color.FromHex("#CD1414");
                    break;
            }

            return color;
        }

        /// <summary>
        /// Ignores its input and always returns Pending.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return PPOBTransaction.Statuses.Pending;
        }
    }
}
