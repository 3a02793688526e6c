using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// A traveller's Title index (FlightTraveler.Title: 0 Tuan, 1 Nyonya/Nona, 2 Nona) to an avatar:
    /// 0 gives the male one, any other index the female one.
    /// </summary>
    public class TitleToAvatarConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile(value is int title && title > 0 ? "ic_avatar_female.png" : "ic_avatar_male.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
