using System;
using System.Globalization;
using TorvoNex.Models.Hotel;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Sums up a hotel search's guests and rooms, e.g. "2 Dewasa, 1 Anak, 1 Kamar"; the children
    /// part is left out when there are none. Anything that is not a HotelGuest gives "".
    /// </summary>
    public class HotelGuestToLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is HotelGuest guest))
                return "";
            var text = $"{guest.GuestAdult} Dewasa";
            if (guest.GuestChild > 0)
                text += $", {guest.GuestChild} Anak";
            return text + $", {guest.Room} Kamar";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
