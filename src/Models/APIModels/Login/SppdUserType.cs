/*
 * Holds two role codes as static, non-const string fields.
 */
namespace TorvoNex.Models.APIModels.Login
{
    public class SppdUserType
    {
        public static string ROLE_OPERATOR = "opr";
        public static string ROLE_PEGAWAI = "cb";
    }
}
