namespace TorvoNex.Models.APIModels.Flight
{
    /// <summary>
    /// Reads a long given as a number or as numeric text; the same rules as DecodingChoiceConverter.
    /// </summary>
    internal class ParseStringConverter : DecodingChoiceConverter
    {
    }
}
