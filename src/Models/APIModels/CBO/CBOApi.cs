/*
 * Declares an empty class with no members.
 */
using Newtonsoft.Json;
using TorvoNex.Services;

namespace TorvoNex.Models.APIModels.CBO
{
    public class CBOApi
    {
    }
}
