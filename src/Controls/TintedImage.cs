using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// An Image with a TintColor. Only the value is kept: drawing the tint needs a platform
    /// renderer, which this project does not have, so the image shows untinted.
    /// </summary>
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedImage), Color.Default);

        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }
    }
}
