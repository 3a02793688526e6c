// The phone stand-in (a device): the device services the app gets from DependencyService, which
// a platform head would give (toasts: IMessage; files and sharing: ILocalFileProvider; maps: IMapsTool). They print
// what a person would see and keep files in PhoneHost.Folder. No network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using TorvoNex.Services;
using Xamarin.Forms;

namespace Phone
{
    public static partial class PhoneHost
    {
        sealed class Toast : IMessage
        {
            public void LongAlert(string message) => Say("[toast] " + message);
            public void ShortAlert(string message) => Say("[toast] " + message);
            public void Show(string message) => Say("[toast] " + message);
            public void Hide() { }
            public void PrintThis(string data) => Say("[print] " + data);
        }

        /// <summary>The platform's maps: prints and records what it was asked to show.</summary>
        sealed class Maps : IMapsTool
        {
            static void Show(string what)
            {
                OpenedUris.Add("maps:" + what);
                Say("[maps] " + what);
            }
            public void NavigateTo(string lat, string lon) => Show($"navigate to {lat},{lon}");
            public void ViewMap(string lat, string lon) => Show($"view {lat},{lon}");
            public void SearchMap(string keyword, bool navigation = false, string label = null) =>
                Show($"search {keyword}" + (navigation ? " (navigation)" : "") + (label == null ? "" : " [" + label + "]"));
            public void StreetView(string lat, string lon) => Show($"street view {lat},{lon}");
            public bool IsMapsInstalled() => true;
        }

        sealed class LocalFiles : ILocalFileProvider
        {
            // A 1 x 1 white PNG: the picture of a view, as no renderer draws one.
            static readonly byte[] Png = Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

            public string DeviceId() =>
                string.Concat(SHA256.HashData(Encoding.UTF8.GetBytes("torvonex-phone:" + Environment.MachineName))
                    .Take(8).Select(b => b.ToString("x2")));

            public string SetCachedFile(string path)
            {
                var folder = Path.Combine(Folder, "cache");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, Path.GetFileName(path));
            }

            // The picture of the view; written to the path too when one is given.
            public async Task<byte[]> SaveImageFromView(string path, View v)
            {
                if (string.IsNullOrEmpty(path))
                {
                    Say("[screenshot]");
                    return Png;
                }
                var file = Path.IsPathRooted(path) ? path : SetCachedFile(path);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                await File.WriteAllBytesAsync(file, Png);
                Say("[screenshot] " + file);
                return Png;
            }

            public bool ShareImage(string path, string message = "")
            {
                Say("[share] " + path + (string.IsNullOrEmpty(message) ? "" : " " + message));
                return true;
            }

            public bool ShareImageMulti(List<string> path, string message = "")
            {
                Say("[share] " + string.Join(", ", path ?? new List<string>()) + (string.IsNullOrEmpty(message) ? "" : " " + message));
                return true;
            }

            // No network: the download is a placeholder file.
            public async Task<string> SaveFileToDisk(string url, string fileName)
            {
                var folder = Path.Combine(Folder, "downloads");
                Directory.CreateDirectory(folder);
                var file = Path.Combine(folder, Path.GetFileName(fileName));
                await File.WriteAllTextAsync(file, "placeholder for " + url);
                Say("[download] " + url + " -> " + file);
                return file;
            }
        }
    }
}
