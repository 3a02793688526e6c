using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Gives any value (a name, an id) a background colour that is always the same for the same
    /// text: the sum of its characters picks one colour of the palette below.
    /// </summary>
    public class TextToColorConverter : IValueConverter
    {
        static readonly string[] Palette =
        {
            "#3C54B4", "#FEBA06", "#D95347", "#159B0C", "#03A9F4",
            "#F48403", "#50A971", "#AC5E05", "#E90A71", "#0595AC"
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sum = 0;
            foreach (var c in $"{value}")
                sum += c;
            return Color.FromHex(Palette[sum % Palette.Length]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
