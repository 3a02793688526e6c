using TorvoNex.Models.Train;

namespace TorvoNex.ViewModels.Train
{
    /// <summary>
    /// A wagon as the seat selector hands it back in SeatSelectorData.ReturnData. It is the seat-map
    /// Wagon (Seats, SeatAvailable, Label) under the name and namespace its users import.
    /// </summary>
    public class TrainWagon : Wagon
    {
    }
}
