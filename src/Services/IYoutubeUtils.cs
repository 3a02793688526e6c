/*
 * Contract to check for the YouTube app and play a video id, optionally in fullscreen.
 */
namespace TorvoNex.Services
{
    public interface IYoutubeUtils
    {
        bool IsYoutubeInstalled();
        void Watch(string vid_id, bool fullscreen = false);
    }
}
