using System;
using System.Globalization;
using TorvoNex.Models.APIModels.Product;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Price of one cart line (a ProductCart bound as "."): ProductDetail.RealPrice × Quantity,
    /// shown like RupiahFormatConverter, e.g. 2 × 150000 gives "300.000". Computed here because
    /// the cart's TotalPrice stays 0 until Quantity is set after loading.
    /// </summary>
    public class CartStepperPriceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "";
            var cart = (ProductCart)value;
            return RupiahFormatConverter.Format(cart.ProductDetail.RealPrice * cart.Quantity);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
