/*
 * Maps deposit-history and cancel-deposit responses. Each history entry also exposes computed
 * values for display: a debit or credit label, the resulting balance, the amount shown, an icon
 * and fields parsed from the pipe-separated note. These values are computed from the raw fields on
 * every read and are not part of the JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Deposite
{

    public class DepositHistoryModel
    {
        [JsonProperty("status")]
        public DepositeRespStatus Status { get; set; }

        [JsonProperty("details")]
        public DepositeDetails Details { get; set; }
    }


    public class CancelDepositModel
    {
        [JsonProperty("status")]
        public DepositeRespStatus Status { get; set; }
    }
    public class DepositeDetails
    {
        [JsonProperty("deposit_histories")]
        public List<DepositHistory> DepositHistories { get; set; }
    }

    public class DepositHistory
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("deposit")]
        public double Deposit { get; set; }

        [JsonProperty("debit")]
        public long Debit { get; set; }

        [JsonProperty("credit")]
        public long Credit { get; set; }

        /// <summary>
        /// Any positive Debit gives "Debit". Every other case, including both amounts being zero,
        /// gives "Kredit".
        /// </summary>
        public string DebitCreditLabel
        {
            get
            {
                if (Debit > 0) return "Debit";
                return "Kredit";
            }
        }

        /// <summary>
        /// Adds the credit to the stored deposit and subtracts the debit. For example, with Deposit
        /// 100000, Credit 50000 and Debit 0, the result is 150000.
        /// </summary>
        public double SisaDeposite
        {
            get
            {
                return Deposit + Credit - Debit;
            }
        }
        /// <summary>
        /// Credit is checked first, so when both amounts are positive this returns Credit. When
        /// both are zero, it returns 0.
        /// </summary>
        public long DebitCreditValue
        {
            get
            {
                if (Credit > 0) return Credit;
                return Debit;
            }
        }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }


        /// <summary>
        /// The icon follows the same Credit &gt; 0 test as DebitCreditValue: a wallet image for
        /// credits and a paper bill for everything else.
        /// </summary>
        public ImageSource Thumb
        {
            get
            {
                return ImageSource.FromFile(Credit > 0 ? "ic_ppob_wallet.png" : "ic_bill_paper.png");
            }
        }


        /// <summary>
        /// Note is split on '|'. This returns the first field when there is at least one separator,
        /// otherwise "..." (also for no note).
        /// </summary>
        public string Type
        {
            get
            {
                if ((Note ?? "").Count(x => x == '|') < 1)
                {
                    return "...";
                }

                return Note.Split('|')[0];
            }
        }

        /// <summary>
        /// A third field exists only when the note has at least two separators. For example, a note
        /// of "a|b|c" gives "c", while "a|b" gives "...". Text after a third separator is not part
        /// of the result.
        /// </summary>
        public string Transaction {
            get
            {
                if ((Note ?? "").Count(x => x == '|') < 2)
                {
                    return "...";
                }

                return Note.Split('|')[2];
            }
        }
    }
}
