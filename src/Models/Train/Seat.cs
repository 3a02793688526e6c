/*
 * Describes one train seat: its place, class, wagon and availability, plus selection state and its
 * owning traveller, with a readable class name derived from the wagon code.
 */
using Newtonsoft.Json;
using System;

namespace TorvoNex.Models.Train
{
    public class Seat
    {
        public bool Available { get; set; }
        public long Index { get; set; }
        public long Type { get; set; }
        public string Label { get; set; }
        public string SeatColumn { get; set; }
        public long SeatRow { get; set; }
        public string Class { get; set; }
        public string WagonKode { get; set; }
        /// <summary>
        /// Returns an empty string when WagonKode is null; otherwise it passes the code to
        /// Utils.Utils.TrainClassReadable.
        /// </summary>
        public string WagonKodeReadable { get {
                if (WagonKode == null) return "";
                return Utils.Utils.TrainClassReadable(this.WagonKode);
            } }
        public long WagonNo { get; set; }
        /// <summary>
        /// JSON skips Owner, so only OwnerId travels; nothing here keeps the two in step.
        /// </summary>
        [JsonIgnore]
        public TravelerSeat Owner { get; set; }
        public int OwnerId { get; set; }
        public bool IsSelected { get; set; }
        public bool IsActive { get; set; }
        public double PosY { get; set; }
        public int Wagon { get; set; }
    }
}
