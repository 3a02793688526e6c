/*
 * Maps one tour package from JSON and adds display helpers: a day count taken from the name, an
 * availability colour, an installment label, and down-payment figures chosen between a percentage
 * and a fixed amount. The computed properties are recalculated on every read and are JsonIgnore,
 * apart from CicilanLabel, which Json.NET still writes under its own name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TorvoNex.Models.Tours
{
    public class TourDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Takes the first run of digits in Name, so "Tour 12 Days 2 Nights" gives 12 and a name
        /// without digits gives 0; a run too long for int makes int.Parse throw OverflowException.
        /// </summary>
        [JsonIgnore]
        public int Days
        {
            get
            {
                Regex reg = new Regex(@"\d+");
                Match match = reg.Match(this.Name);
                if (match.Success)
                    return int.Parse(match.Value);

                return 0;

            }
        }

        /// <summary>
        /// Only strictly more than five free seats gives the fixed hex colour, so exactly 5 already
        /// shows red.
        /// </summary>
        [JsonIgnore]
        public Color AvailableColor
        {
            get
            {
                if (this.PaxAvailable > 5)
                {
                    return Color.FromHex("#06a0e2");
                } else
                {
                    return Color.Red;
                }
            }
        }

        [JsonProperty("valid_until")]
        public DateTimeOffset ValidUntil { get; set; }

        [JsonProperty("pax_allotment")]
        public long PaxAllotment { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("commission")]
        public double Commission { get; set; }

        [JsonProperty("full_payment")]
        public long FullPayment { get; set; }
        /// <summary>
        /// Installments are offered when FullPayment is 0; any other value selects the full-payment
        /// label below.
        /// </summary>
        [JsonIgnore]
        public bool IsCicilan
        {
            get
            {
                return this.FullPayment == 0;
            }
        }
        public string CicilanLabel
        {
            get
            {
                if (this.IsCicilan) return "BISA DICICIL"; else return "BAYAR PENUH";
            }
        }

        [JsonProperty("max_installments")]
        public long MaxInstallments { get; set; }

        [JsonProperty("dp_in_percent")]
        public long DpInPercent { get; set; }

        [JsonProperty("dp_in_amount")]
        public double DpInAmount { get; set; }
        /// <summary>
        /// With DpInPercent 0 the fixed DpInAmount is used; otherwise a percentage of Price
        /// computed in double, so Price 20000000 at 10 percent gives 2000000.
        /// </summary>
        [JsonIgnore]
        public double DpAmount
        {
            get
            {
                if (this.DpInPercent == 0)
                {
                    return this.DpInAmount;
                }
                else
                {
                    return (this.Price * this.DpInPercent) / 100;
                }
            }
        }

        /// <summary>
        /// The fixed-amount case returns the id-ID currency text with "rp" stripped after
        /// lowercasing; the percent case returns TotalDp plus the unformatted amount, e.g. "10%/pax
        /// (2000000)".
        /// </summary>
        [JsonIgnore]
        public string DpLabelDesc
        {
            get
            {
                var rupiah = this.DpAmount.ToString("C", CultureInfo.GetCultureInfo("id-ID")).ToLower().Replace("rp", "");
                if (this.DpInPercent == 0)
                    return rupiah;
                return this.TotalDp + $" ({this.DpAmount})";
            }
        }
        /// <summary>
        /// Per-pax down payment text: the stripped currency amount followed by "/pax", or the
        /// percentage such as "10%/pax".
        /// </summary>
        [JsonIgnore]
        public string TotalDp
        {
            get
            {
                
                if (this.DpInPercent == 0)
                {
                    return this.DpInAmount.ToString("C", CultureInfo.GetCultureInfo("id-ID")).ToLower().Replace("rp", "") + "/pax";
                }
                else
                {
                    return this.DpInPercent + "%/pax";
                }
            }
        }
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("is_international")]
        public long IsInternational { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("pax_available")]
        public long PaxAvailable { get; set; }

        [JsonProperty("tour_type")]
        public TourType TourType { get; set; }
        
        /// <summary>
        /// Compares TourType.Id with "UMR" exactly; a null TourType or Id throws.
        /// </summary>
        [JsonIgnore]
        public bool IsUmra { 
            get
            {
                return this.TourType.Id.Equals("UMR");
            }
        }

        [JsonProperty("img_files")]
        public List<TourFile> ImgFiles { get; set; }

        [JsonProperty("pdf_files")]
        public List<TourFile> PdfFiles { get; set; }
    }
}
