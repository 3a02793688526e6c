// Stand-in for Microsoft.AppCenter (AppCenter, Analytics, Crashes, Push): the telemetry and push
// service is not here. What is tracked is kept (readable by a test) and printed; a push is raised
// by the phone stand-in through Push.Receive.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static Guid? _installId;

        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            Console.WriteLine("[AppCenter] started with " + services.Length + " services");
        }

        /// <summary>Not configured again, as in a new process (the phone stand-in calls it for each app it starts).</summary>
        public static void Reset()
        {
            Configured = false;
            Push.Push.Reset();
        }

        public static Task<Guid?> GetInstallIdAsync()
        {
            _installId ??= Guid.NewGuid();
            return Task.FromResult(_installId);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static List<string> TrackedEvents { get; } = new List<string>();

        public static void TrackEvent(string name)
        {
            TrackedEvents.Add(name);
            Console.WriteLine("[Analytics] " + name);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public Exception Exception { get; set; }
    }

    public class ErrorAttachmentLog
    {
        public byte[] Data { get; private set; }
        public string FileName { get; private set; }
        public string ContentType { get; private set; }

        public static ErrorAttachmentLog AttachmentWithBinary(byte[] data, string fileName, string contentType)
        {
            return new ErrorAttachmentLog { Data = data, FileName = fileName, ContentType = contentType };
        }
    }

    public static class Crashes
    {
        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }

        /// <summary>Every tracked error with its properties, in order.</summary>
        public static List<(Exception Error, IDictionary<string, string> Properties)> TrackedErrors { get; } = new List<(Exception, IDictionary<string, string>)>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            TrackedErrors.Add((exception, properties));
            Console.WriteLine("[Crashes] " + exception.GetType().Name + ": " + exception.Message);
        }
    }
}

namespace Microsoft.AppCenter.Push
{
    public class PushNotificationReceivedEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public IDictionary<string, string> CustomData { get; set; }
    }

    public static class Push
    {
        public static event EventHandler<PushNotificationReceivedEventArgs> PushNotificationReceived;

        /// <summary>Forgets the handlers of an earlier app (AppCenter.Reset).</summary>
        internal static void Reset() => PushNotificationReceived = null;

        /// <summary>Delivers a notification, as the device's push service would.</summary>
        public static void Receive(PushNotificationReceivedEventArgs e)
        {
            PushNotificationReceived?.Invoke(null, e);
        }
    }
}
