/*
 * Platform contract that lets the user pick a contact asynchronously, returning a string.
 */
using System.Threading.Tasks;

namespace TorvoNex.Services
{
    public interface IChooseContact
    {
        Task<string> ChooseContact();
    }
}
