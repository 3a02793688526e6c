using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// An Entry meant to be drawn without its border (that needs a platform renderer).
    /// IsNextAvailable makes the keyboard's return key a "Next" key.
    /// </summary>
    public class EntryBorderless : Entry
    {
        public static readonly BindableProperty IsNextAvailableProperty =
            BindableProperty.Create(nameof(IsNextAvailable), typeof(bool), typeof(EntryBorderless), false,
                propertyChanged: (b, o, n) => ((EntryBorderless)b).ReturnType = (bool)n ? ReturnType.Next : ReturnType.Default);

        public bool IsNextAvailable
        {
            get { return (bool)GetValue(IsNextAvailableProperty); }
            set { SetValue(IsNextAvailableProperty, value); }
        }
    }
}
