/*
 * Maps a PPOB transaction type to its image file for XAML bindings, with one icon for each of the
 * six listed types. Types outside the switch get the pulsa/data icon. ConvertBack always answers
 * Pulsa.
 */
using System;
using System.Globalization;
using TorvoNex.Models.PPOB;
using Xamarin.Forms;

namespace TorvoNex.Converters.PPOB
{
    public class TypesToIconConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: value must be a boxed Types, and null or another type throws.
            var type = (PPOBTransaction.Types) value;
            // Default icon, kept for any Types value that none of the six cases match.
            ImageSource icon = ImageSource.FromFile("ic_ppob_pulsadata.png");
            switch (type)
            {
                case PPOBTransaction.Types.Pulsa:
                    icon = ImageSource.FromFile("ic_ppob_pulsadata.png");
                    break;
                case PPOBTransaction.Types.Listrik:
                    icon = ImageSource.FromFile("ic_ppob_listrik.png");
                    break;
                case PPOBTransaction.Types.BPJS:
                    icon = ImageSource.FromFile("ic_ppob_bpjs.png");
                    break;
                case PPOBTransaction.Types.PAM:
                    icon = ImageSource.FromFile("ic_ppob_pam.png");
                    break;
                case PPOBTransaction.Types.Multifinance:
                    icon = ImageSource.FromFile("ic_ppob_multifinance.png");
                    break;
                case PPOBTransaction.Types.TvKabel:
                    icon = ImageSource.FromFile("ic_ppob_tvcable.png");
                    break;
            }

            return icon;
        }

        /// <summary>
        /// Ignores its input and always returns Pulsa.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return PPOBTransaction.Types.Pulsa;
        }
    }
}
