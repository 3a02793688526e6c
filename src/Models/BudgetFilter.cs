/*
 * Holds a budget range as Min and Max, plus a Current value.
 */
namespace TorvoNex.Models
{
    public class BudgetFilter
    {
        public long Min { get; set; }
        public long Max { get; set; }
        public long Current { get; set; }
    }
}
