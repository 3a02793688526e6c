/*
 * Holds an account number, a holder name and a bank name; Bank is a plain string, so it is not
 * bound by type to the nested Banks enum.
 */
namespace TorvoNex.Models.Deposite
{
    public class Rekening
    {
        public string Number { set; get; }
        public string Name { set; get; }
        public enum Banks
        {
            BCA,
            BNI,
            Mandiri,
            BRI
        }
        public string Bank { set; get; }
    }
}
