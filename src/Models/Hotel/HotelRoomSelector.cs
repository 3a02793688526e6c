/*
 * One room slot in a hotel booking, holding a label, an id and the chosen room, if any. Its
 * display texts fall back to defaults until a room is chosen.
 */
using TorvoNex.Models.APIModels.Hotel;

namespace TorvoNex.Models.Hotel
{
    public class HotelRoomSelector
    {

        public string Label { set; get; }
        public int Id { set; get; }
        public HotelRoom Room { set; get; }
        /// <summary>
        /// Shows "Characteristic - Bed" once a room is chosen, otherwise "Pilih Kamar".
        /// </summary>
        public string Description => Room != null ? $"{Room.Characteristic} - {Room.Bed}" : "Pilih Kamar";
        /// <summary>
        /// 0 until a room is chosen.
        /// </summary>
        public double PriceLabel => Room != null ? Room.Price : 0;
    }
}
