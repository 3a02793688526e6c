/*
 * Login grant types, with EnumMember values giving the serialized strings login and refresh_token.
 */
using System.Runtime.Serialization;

namespace TorvoNex.Models.APIModels.Login
{
    public enum GrantTypes
    {
        [EnumMember(Value = "login")]
        Login,
        [EnumMember(Value = "refresh_token")]
        RefreshToken
    }
}
