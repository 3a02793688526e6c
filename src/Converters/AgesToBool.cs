/*
 * Converts a flight traveler's age category into a boolean for bindings. The converter parameter
 * chooses the test: "1" asks whether the traveler is a child or an infant, and any other value
 * asks whether the traveler is an adult.
 */
using System;
using System.Globalization;
using TorvoNex.Models.Flight;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    public class AgesToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Both casts are unchecked, so the binding must supply a string parameter and a
            // FlightTraveler.Ages value.
            var param = (string)parameter;
            var ages = (FlightTraveler.Ages)value;

            // The comparison is an exact string match. For example, a parameter of "1" with an
            // Infant value gives true, and a parameter of "0" with the same value gives false.
            if (param.Equals("1"))
            {
                return ages == FlightTraveler.Ages.Child || ages == FlightTraveler.Ages.Infant;
            }
            else
            {
                return ages == FlightTraveler.Ages.Adult;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // True maps to the Ages member whose underlying number is 1, and false maps to the one
            // numbered 0. The parameter is ignored here.
            return (FlightTraveler.Ages)((bool)value ? 1 : 0);
        }


    }
}
