/*
 * An observable collection of stations that also carries a long and a short group name.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace TorvoNex.Models.Train
{
    public class StationGrouped : ObservableCollection<TrainStation>
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }
    }
}
