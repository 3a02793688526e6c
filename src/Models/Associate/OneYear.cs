/*
 * Holds a month and a year as strings with a numeric month index, plus a minimum and maximum year
 * as strings.
 */
namespace TorvoNex.Models.Associate
{
    public class OneYear
    {
        public string Month { set; get; }
        public string Year { set; get; }

        public int MonthIndex { set; get; }
    }

    public class YearRange
    {
        public string MinYear { set; get; }
        public string MaxYear { set; get; }
    }
}
