/*
 * Maps traveler age categories to localized labels and back, using the AppResource strings for
 * adult, child and baby. Convert picks a label for each enum value. ConvertBack matches the
 * displayed text against the same resource strings.
 */
using System;
using System.Globalization;
using TorvoNex.Models.Flight;
using TorvoNex.Resources;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    public class AgesToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selectedAge = (FlightTraveler.Ages)value;

            if (selectedAge == FlightTraveler.Ages.Adult)
            {
                return AppResource.FlightFormPassengerAdult;
            }
            else if (selectedAge == FlightTraveler.Ages.Child)
            {
                return AppResource.FlightFormPassengerChild;
            }
            else if (selectedAge == FlightTraveler.Ages.Infant)
            {
                return AppResource.FlightFormPassengerBaby;
            }

            // Any Ages value other than the three handled above falls through to this literal,
            // which is not localized.
            return "UNKNOWN";
        }

        /// <summary>
        /// The reverse lookup compares the text exactly against the current resource strings. Text
        /// produced under one culture therefore matches only while that culture is still active.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var givenValue = (string)value;

            if (givenValue.Equals(AppResource.FlightFormPassengerAdult))
            {
                return FlightTraveler.Ages.Adult;
            }
            if (givenValue.Equals(AppResource.FlightFormPassengerChild))
            {
                return FlightTraveler.Ages.Child;
            }
            if (givenValue.Equals(AppResource.FlightFormPassengerBaby))
            {
                return FlightTraveler.Ages.Infant;
            }

            // Text that matches none of the labels, including "UNKNOWN", becomes Adult. A round
            // trip of an unrecognized value therefore does not return the original value.
            return FlightTraveler.Ages.Adult;
        }
    }
}
