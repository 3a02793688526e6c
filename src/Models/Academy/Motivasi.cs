/*
 * Holds an image path and a checked flag.
 */
using AiForms.Layouts;
using FFImageLoading.Forms;

namespace TorvoNex.Models.Academy
{
    public class Motivasi
    {
        public string Image { get; set; }
        public bool Checked { get; set; }
    }
}
