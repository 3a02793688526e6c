/*
 * Reads the deposit response, whose amount arrives as text and is turned into a whole number.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Login
{
    public class UserDepositeModel
    {
        [JsonProperty("status")]
        public StatusClass Status { get; set; }

        [JsonProperty("details")]
        public DetailsDeposite Details { get; set; }
    }

    public class DetailsDeposite
    {
        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        /// <summary>
        /// Removes every ".00" and parses the rest, so "150000.00" gives 150000. A null Deposit, or
        /// a fraction such as "150000.50", makes this getter throw.
        /// </summary>
        public long DepositTotal => System.Convert.ToInt64(this.Deposit.Replace(".00", ""));
    }
}
