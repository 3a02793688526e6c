using System;
using System.Globalization;
using TorvoNex.Resources;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Train class, as a code ("EKS", "BIS", "EKO") or a name in Indonesian or English, to its
    /// name in the current language. Anything else passes through.
    /// </summary>
    public class ClassesTranslationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = $"{value}".ToUpperInvariant();
            if (name.StartsWith("EKS") || name.StartsWith("EXE"))
                return AppResource.TrainClassesExecutive;
            if (name.StartsWith("BIS") || name.StartsWith("BUS"))
                return AppResource.TrainClassesBusiness;
            if (name.StartsWith("EKO") || name.StartsWith("ECO"))
                return AppResource.TrainClassesEconomy;
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
