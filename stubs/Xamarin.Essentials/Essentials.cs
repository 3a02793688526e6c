// Stand-in for Xamarin.Essentials (the served package throws NotImplementedInReferenceAssemblyException
// for every device API off a phone). Only the members the app calls, answered from this machine.
// Setting: environment variable TORVONEX_NETWORK=none makes Connectivity report no internet.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            string.Equals(Environment.GetEnvironmentVariable("TORVONEX_NETWORK"), "none", StringComparison.OrdinalIgnoreCase)
                ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public static class Browser
    {
        /// <summary>Every URL opened, in order.</summary>
        public static List<string> Opened { get; } = new List<string>();

        public static Task<bool> OpenAsync(string uri)
        {
            Opened.Add(uri);
            Console.WriteLine("[Browser] " + uri);
            return Task.FromResult(true);
        }
    }

    public readonly struct DevicePlatform
    {
        readonly string _name;
        DevicePlatform(string name) { _name = name; }
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");
        public override string ToString() => _name ?? "Unknown";
    }

    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;
        /// <summary>
        /// Manufacturer, Model and Platform are fixed values here rather than read from the device
        /// as in Xamarin.Essentials. VersionString gives this machine's OS version.
        /// </summary>
        public static string Manufacturer => "TorvoNex";
        public static string Model => "Phone stand-in";
        public static string VersionString => Environment.OSVersion.VersionString;
        public static DevicePlatform Platform => DevicePlatform.Unknown;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// A fixed display that never changes and does not match PhoneHost's 1080 x 2340 screen at
        /// 2.75; Xamarin.Essentials reads the actual display.
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920, 3);
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>This machine has no location: every request answers null.</summary>
    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult<Location>(null);
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult<Location>(null);
    }

    public class FeatureNotSupportedException : NotSupportedException { }

    public class PermissionException : UnauthorizedAccessException { }
}
