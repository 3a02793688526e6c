using System;
using System.Globalization;
using TorvoNex.Resources;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// A traveller's Title index to its text, read in the adult list's order (0 Tuan, 1 Nyonya,
    /// 2 Nona), the order the SPPD data also uses. Other values give "".
    /// </summary>
    public class TitleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case 0: return AppResource.TravelerMr;
                case 1: return AppResource.TravelerMrs;
                case 2: return AppResource.TravelerMs;
                default: return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
