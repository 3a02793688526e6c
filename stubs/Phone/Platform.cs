// The phone stand-in (a device): the platform under Xamarin.Forms. Install() sets
// Device.PlatformServices (main thread, timers, named font sizes, "Android"), Device.Info (a phone
// screen), the idiom, the system resources and the device services of DependencyService, and
// answers the page dialogs (Dialogs.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TorvoNex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public static partial class PhoneHost
    {
        static bool _installed;

        /// <summary>A folder of this phone's files (cache, downloads, app storage).</summary>
        public static string Folder { get; } = Path.Combine(Path.GetTempPath(), "torvonex-phone");

        /// <summary>Everything the phone showed besides screens (toasts, dialogs, shares, ...), in order; also printed.</summary>
        public static List<string> Log { get; } = new List<string>();

        /// <summary>Addresses opened in the browser (Device.OpenUri).</summary>
        public static List<string> OpenedUris { get; } = new List<string>();

        internal static void Say(string line)
        {
            lock (Log) Log.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Puts the platform in place; calling it again does nothing.</summary>
        public static void Install()
        {
            if (_installed) return;
            _installed = true;
            Directory.CreateDirectory(Folder);
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneScreen();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IMessage>(new Toast());
            DependencyService.RegisterSingleton<ILocalFileProvider>(new LocalFiles());
            DependencyService.RegisterSingleton<IMapsTool>(new Maps());
            DependencyService.RegisterSingleton<IDeserializer>(new AppProperties());
            InstallDialogs();
        }

        sealed class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !OnMainThread;
            /// <summary>
            /// The theme is always Light here, whatever the system setting would be on a device.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => Post(action);
            public void StartTimer(TimeSpan interval, Func<bool> callback) => PhoneHost.StartTimer(interval, callback);
            public Ticker CreateTicker() => new PhoneTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) =>
                string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            public Color GetNamedColor(string name) => Color.Default;
            public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();
            /// <summary>
            /// Only records and prints the address. No browser or other app opens, unlike on a
            /// device.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                OpenedUris.Add(uri.ToString());
                Say("[browser] " + uri);
            }
            public void QuitApplication() => Say("[phone] the app quit");

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }

            // Images from the network: no network, no picture.
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult(Stream.Null);

            // No renderer measures anything: text is about 7 units a character, 20 a line.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as InputView)?.Text ?? "";
                double width = Math.Max(40, text.Length * 7), height = 20;
                // A width constraint wraps the text onto more lines. For example, an 11-character
                // Label is 77 wide, so under a constraint of 50 it becomes 50 wide and 20 ×
                // ceil(77 / 50) = 40 high. An infinite or zero constraint keeps one line.
                if (!double.IsInfinity(widthConstraint) && width > widthConstraint && widthConstraint > 0)
                {
                    height *= Math.Ceiling(width / widthConstraint);
                    width = widthConstraint;
                }
                return new SizeRequest(new Size(width, height));
            }
        }

        /// <summary>A 1080 x 2340 phone at 2.75 pixels a unit, held upright.</summary>
        sealed class PhoneScreen : DeviceInfo
        {
            public PhoneScreen() { CurrentOrientation = DeviceOrientation.Portrait; }
            /// <summary>
            /// The size is fixed rather than read from a display: 1080 / 2.75 gives a scaled width
            /// of about 392.7, and 2340 / 2.75 a height of about 850.9.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 2340);
            public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2340 / ScalingFactor);
            public override double ScalingFactor => 2.75;
        }

        /// <summary>The styles a platform offers under Device.Styles keys.</summary>
        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var dictionary = new ResourceDictionary();
                void Add(string key, NamedSize size, FontAttributes attributes = FontAttributes.None)
                {
                    var style = new Style(typeof(Label));
                    style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) });
                    style.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = attributes });
                    dictionary[key] = style;
                }
                Add(Device.Styles.TitleStyleKey, NamedSize.Large, FontAttributes.Bold);
                Add(Device.Styles.SubtitleStyleKey, NamedSize.Medium);
                Add(Device.Styles.BodyStyleKey, NamedSize.Body);
                Add(Device.Styles.CaptionStyleKey, NamedSize.Caption);
                Add(Device.Styles.ListItemTextStyleKey, NamedSize.Medium);
                Add(Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small);
                return dictionary;
            }
        }

        /// <summary>Animation frames every 16 ms on the main thread while animations run; they do not keep Settle busy.</summary>
        sealed class PhoneTicker : Ticker
        {
            int _run;
            bool _on;
            protected override void EnableTimer()
            {
                if (_on) return;
                _on = true;
                var run = ++_run;
                AddTimer(TimeSpan.FromMilliseconds(16), () =>
                {
                    if (run == _run) SendSignals(-1);
                    return run == _run;
                }, false);
            }
            protected override void DisableTimer() { _on = false; _run++; }
            /// <summary>Frames again after Reset dropped the timers, for the animations still running (else no animation ever ends).</summary>
            internal void Rearm()
            {
                if (!_on) return;
                _on = false;
                EnableTimer();
            }
        }

        /// <summary>The app's own storage (Application.Properties) in a folder of the phone.</summary>
        sealed class Storage : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Folder, "store", path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }

        /// <summary>The file that keeps Application.Properties across starts of the app.</summary>
        public static string PropertiesFile => Path.Combine(Folder, "store", "properties.json");

        /// <summary>Application.Properties as JSON in PropertiesFile (strings, booleans and numbers).</summary>
        sealed class AppProperties : IDeserializer
        {
            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                var properties = new Dictionary<string, object>();
                if (File.Exists(PropertiesFile))
                {
                    foreach (var p in System.Text.Json.JsonDocument.Parse(File.ReadAllText(PropertiesFile)).RootElement.EnumerateObject())
                    {
                        var v = p.Value;
                        // A whole number comes back as a long and any other number as a double,
                        // whatever type was saved. Arrays, objects and JSON null come back as
                        // null. The platform's own serializer restores the saved types instead.
                        properties[p.Name] = v.ValueKind switch
                        {
                            System.Text.Json.JsonValueKind.String => v.GetString(),
                            System.Text.Json.JsonValueKind.True => true,
                            System.Text.Json.JsonValueKind.False => false,
                            System.Text.Json.JsonValueKind.Number => v.TryGetInt64(out var l) ? l : (object)v.GetDouble(),
                            _ => null,
                        };
                    }
                }
                return Task.FromResult<IDictionary<string, object>>(properties);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PropertiesFile));
                File.WriteAllText(PropertiesFile, System.Text.Json.JsonSerializer.Serialize(properties));
                return Task.CompletedTask;
            }
        }
    }
}
