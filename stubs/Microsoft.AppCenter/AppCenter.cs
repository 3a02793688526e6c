// Stand-in for Microsoft.AppCenter (AppCenter, Analytics, Crashes, Push): the telemetry and push
// service is not here. What is tracked is printed; a push is raised by the phone stand-in through
// Push.Receive.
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
        public static void TrackEvent(string name) => Console.WriteLine("[Analytics] " + name);
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
    }

    public class ErrorAttachmentLog
    {
        public static ErrorAttachmentLog AttachmentWithBinary(byte[] data, string fileName, string contentType) => new ErrorAttachmentLog();
    }

    public static class Crashes
    {
        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.WriteLine("[Crashes] " + exception.GetType().Name + ": " + exception.Message);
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
