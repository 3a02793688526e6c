/*
 * Holds a tag label, whether it is selected, and a numeric size.
 */
namespace TorvoNex.Models.Academy
{
    public class CBOContentTag
    {
        public string Label { get; set; }

        public bool Selected { get; set; }

        public long Size { get; set; }
    }
}
