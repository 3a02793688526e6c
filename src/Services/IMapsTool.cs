/*
 * Map contract taking coordinates as strings, plus keyword search and a check whether maps are
 * installed.
 */
namespace TorvoNex.Services
{
    public interface IMapsTool
    {
        void NavigateTo(string lat, string lon);
        void ViewMap(string lat, string lon);
        void SearchMap(string keyword, bool navigation = false, string label = null);
        void StreetView(string lat, string lon);
        bool IsMapsInstalled();
    }
}
