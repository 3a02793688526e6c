using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Phone number to the logo of its mobile operator, found from the number's first four digits.
    /// "+62"/"62" count as the leading "0". Unknown numbers get the plain pulsa icon.
    /// </summary>
    public class NumToOplogoConverter : IValueConverter
    {
        static readonly (string Prefixes, string Logo)[] Operators =
        {
            ("0811 0812 0813 0821 0822 0823 0851 0852 0853", "ic_op_telkomsel.png"),
            ("0814 0815 0816 0855 0856 0857 0858", "ic_op_indosat.png"),
            ("0817 0818 0819 0859 0877 0878", "ic_op_xl.png"),
            ("0831 0832 0833 0838", "ic_op_axis.png"),
            ("0895 0896 0897 0898 0899", "ic_op_tri.png"),
            ("0881 0882 0883 0884 0885 0886 0887 0888 0889", "ic_op_smartfren.png"),
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var number = new string($"{value}".Where(char.IsDigit).ToArray());
            if (number.StartsWith("62"))
                number = "0" + number.Substring(2);
            var prefix = number.Length >= 4 ? number.Substring(0, 4) : number;
            var op = Operators.FirstOrDefault(o => o.Prefixes.Split(' ').Contains(prefix));
            return ImageSource.FromFile(op.Logo ?? "ic_ppob_pulsadata.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only.
            return Binding.DoNothing;
        }
    }
}
