/*
 * Counts adult, child and baby passengers; each count starts at zero.
 */
namespace TorvoNex.Models
{
    public class PassengerForm
    {
        public int Adult { get; set; } = 0;
        public int Child { get; set; } = 0;
        public int Baby { get; set; } = 0;
    }
}
