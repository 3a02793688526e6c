/*
 * Flight search enums whose EnumMember values give the serialized strings: O and R for trip mode,
 * and lowercase names for cabin class.
 */
using System.Runtime.Serialization;
namespace TorvoNex.Models.APIModels.Flight
{
    public enum FlightModes
    {
        [EnumMember(Value = "O")]
        OneWay,
        [EnumMember(Value = "R")]
        RoundTrip
    }
    public enum CabinClass
    {
        [EnumMember(Value = "economy")]
        Economy,
        [EnumMember(Value = "business")]
        Business
    }
}
