/*
 * Train trip modes, serialized by EnumMember as O for one-way and R for round trip.
 */
using System.Runtime.Serialization;

namespace TorvoNex.Models.APIModels.Train
{
    public enum TripModes
    {
        [EnumMember(Value = "O")]
        OneWay,
        [EnumMember(Value = "R")]
        RoundTrip,
    }
}
