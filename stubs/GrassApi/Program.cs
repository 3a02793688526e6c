// Stand-in for the TorvoNex app's REST backend: command-line entry.
// Listens on GRASSAPI_URL (default http://127.0.0.1:5080) until Ctrl+C; the app's base URL is <url>/rest.

namespace GrassApi;

public static class Program
{
    public static void Main()
    {
        var url = Environment.GetEnvironmentVariable("GRASSAPI_URL");
        var app = GrassApiServer.Start(string.IsNullOrWhiteSpace(url) ? GrassApiServer.DefaultUrl : url);
        Console.WriteLine("GrassApi stand-in listening; base URL " + GrassApiServer.BaseUrl(app));
        app.WaitForShutdown();
    }
}
