/*
 * Record of one transaction: id, product name, price and date, plus a nested Types category and
 * Statuses state.
 */
using System;

namespace TorvoNex.Models.PPOB
{
    public class PPOBTransaction
    {
        public int TransId { get; set; }
        public Types Type { get; set; }
        public string ProductName { get; set; }
        public long Price { get; set; }
        public DateTime Date { get; set; }
        public Statuses Status { get; set; }

        /// <summary>
        /// Unnumbered members count from 0 in order, so an unset Status reads Pending.
        /// </summary>
        public enum Statuses
        {
            Pending,
            Failed,
            Success
        }

        public enum Types
        {
            Pulsa,
            Listrik,
            BPJS,
            PAM,
            Multifinance,
            TvKabel
        }
    }
}
