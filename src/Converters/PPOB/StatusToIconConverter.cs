/*
 * Maps a PPOB transaction status to an image file for XAML bindings, with a separate icon file for
 * each of Pending, Success and Failed.
 */
using System;
using System.Globalization;
using TorvoNex.Models.PPOB;
using Xamarin.Forms;

namespace TorvoNex.Converters.PPOB
{
    public class StatusToIconConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: value must be a boxed Statuses, and null or another type throws.
            var status = (PPOBTransaction.Statuses) value;
            // The hourglass icon is also the fallback for any status outside the three cases.
            ImageSource img = ImageSource.FromFile("ic_hourglass.png");
            switch (status)
            {
                case PPOBTransaction.Statuses.Pending:
                    img = ImageSource.FromFile("ic_hourglass.png");
                    break;
                case PPOBTransaction.Statuses.Success:
                    img = ImageSource.FromFile("icon_check.png");
                    break;
                case PPOBTransaction.Statuses.Failed:
                    img = ImageSource.FromFile("icon_x.png");
                    break;
            }

            return img;
        }

        /// <summary>
        /// Ignores its input and always returns Pending, so a two-way binding cannot recover the
        /// real status.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return PPOBTransaction.Statuses.Pending;
        }
    }
}
