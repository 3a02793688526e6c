using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// A Label whose IsStrikeThrough draws a line through the text (e.g. a price before discount),
    /// through Label.TextDecorations.
    /// </summary>
    public class ExtendedLabel : Label
    {
        public static readonly BindableProperty IsStrikeThroughProperty =
            BindableProperty.Create(nameof(IsStrikeThrough), typeof(bool), typeof(ExtendedLabel), false,
                propertyChanged: (b, o, n) => ((ExtendedLabel)b).TextDecorations =
                    (bool)n ? TextDecorations.Strikethrough : TextDecorations.None);

        public bool IsStrikeThrough
        {
            get { return (bool)GetValue(IsStrikeThroughProperty); }
            set { SetValue(IsStrikeThroughProperty, value); }
        }
    }
}
