/*
 * Maps a PPOB transaction type to an accent color for XAML bindings, with one fixed hex color for
 * each of the six listed types. Unlisted types get dim gray. ConvertBack cannot recover the type.
 */
using System;
using System.Globalization;
using TorvoNex.Models.PPOB;
using Xamarin.Forms;

namespace TorvoNex.Converters.PPOB
{
    public class TypesToColorConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: value must be a boxed Types, and null or another type throws.
            var type = (PPOBTransaction.Types) value;
            // Dim gray covers any Types value that is not one of the six cases below.
            Color color = Color.DimGray;
            switch (type)
            {
                case PPOBTransaction.Types.Pulsa:
                    color = Color.FromHex("#03A9F4");
                    break;
                case PPOBTransaction.Types.Listrik:
                    color = Color.FromHex("#F48403");
                    break;
                case PPOBTransaction.Types.BPJS:
                    color = Color.FromHex("#50A971");
                    break;
                case PPOBTransaction.Types.PAM:
                    color = Color.FromHex("#0595AC");
                    break;
                case PPOBTransaction.Types.Multifinance:
                    color = Color.FromHex("#AC5E05");
                    break;
                case PPOBTransaction.Types.TvKabel:
                    color = Color.FromHex("#E90A71");
                    break;
            }

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The discarded cast throws if the input is not a Color. Otherwise the color is
            // ignored and Pulsa is returned every time.
            _ = (Color) value;
            return PPOBTransaction.Types.Pulsa;
        }
    }
}
