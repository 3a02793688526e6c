/*
 * Platform audio contract: play or pause a URL, or stop; both calls return a bool.
 */
namespace TorvoNex.Services
{
    public interface IAudio
    {
        bool Play_Pause(string url);
        bool Stop(bool val);
    }
}
