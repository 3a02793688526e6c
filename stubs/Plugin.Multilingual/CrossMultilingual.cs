// Stand-in for Plugin.Multilingual: the current culture is the current UI culture.
using System.Globalization;

namespace Plugin.Multilingual
{
    public class Multilingual
    {
        public CultureInfo CurrentCultureInfo
        {
            get => CultureInfo.CurrentUICulture;
            set => CultureInfo.CurrentUICulture = value;
        }
    }

    public static class CrossMultilingual
    {
        public static Multilingual Current { get; } = new Multilingual();
    }
}
