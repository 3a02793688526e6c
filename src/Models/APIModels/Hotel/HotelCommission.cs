using TorvoNex.Models.APIModels.Train;

namespace TorvoNex.Models.APIModels.Hotel
{
    /// <summary>
    /// Commission split of a hotel booking (details.transactions.commission). The keys nra, pusat,
    /// nrc, np, fsb, member, share and upline are the same as in the train report, so the members
    /// and JSON names come from TrainReportCommission.
    /// </summary>
    public class HotelCommission : TrainReportCommission
    {
        /// <summary>
        /// The member's own commission, shown as "KOMISI MEMBER" on the detail page. The JSON has
        /// no "dt" key here, so this is Member (PulsaCommission.Dt plays the same role there).
        /// </summary>
        public long Dt => Member;
    }
}
