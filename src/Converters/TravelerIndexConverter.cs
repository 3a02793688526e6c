/*
 * Builds a display label for a flight traveler: the traveler's name when it is set, or else a
 * localized age-category word followed by a one-based position.
 */
using System;
using System.Globalization;
using TorvoNex.Models.Flight;
using TorvoNex.Resources;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    public class TravelerIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FlightTraveler traveler)
            {
                if (!string.IsNullOrEmpty(traveler.Name)) return traveler.Name;
                // Example: a Child with Index 0 and no name gives the child resource text followed
                // by 1. Any age other than Adult or Child uses the baby text.
                return traveler.Age switch
                {
                    FlightTraveler.Ages.Adult => $"{AppResource.FlightFormPassengerAdult} {traveler.Index + 1}",
                    FlightTraveler.Ages.Child => $"{AppResource.FlightFormPassengerChild} {traveler.Index + 1}",
                    _ => $"{AppResource.FlightFormPassengerBaby} {traveler.Index + 1}"
                };
            }
            // Null or any non-FlightTraveler value shows this marker text instead of throwing.
            return "-ERROR-";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always returns Adult, whatever the input text.
            return FlightTraveler.Ages.Adult;
        }
    }
}
