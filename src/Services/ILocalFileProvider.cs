/*
 * Platform file contract for saving a URL to disk, sharing images with an optional message,
 * rendering a View to bytes, cached paths and a device id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorvoNex.Services
{
    public interface ILocalFileProvider
    {
        Task<string> SaveFileToDisk(string url, string fileName);
        bool ShareImage(string path, string message = "");
        bool ShareImageMulti(List<string> path, string message = "");
        Task<byte[]> SaveImageFromView(string path, View v);
        string SetCachedFile(string path);
        string DeviceId();
    }
}
