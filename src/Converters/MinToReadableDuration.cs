using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Minutes (a number or numeric text) as hours and minutes, written like FlightTicket's
    /// FlightTime: 135 gives "2jam 15mnt", 60 gives "1jam", 45 gives "45mnt". Anything else passes
    /// through.
    /// </summary>
    public class MinToReadableDuration : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!long.TryParse($"{value}", out var minutes))
                return value;
            long hours = minutes / 60, rest = minutes % 60;
            if (hours == 0)
                return $"{rest}mnt";
            return rest == 0 ? $"{hours}jam" : $"{hours}jam {rest}mnt";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
