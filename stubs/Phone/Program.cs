// The phone stand-in (a device): the console program. It starts the TorvoNex app on the phone,
// prints the screen, then reads commands from standard input, one a line:
//   tap <text> [#n] | type <field name, placeholder or kind> [#n] <text> | back | alert <answer>
//   push <key=value ...> | scroll | screen | quit
// and after each one lets the app settle and prints the screen again. --offline: no internet.
// It starts the API server stand-in (stubs/GrassApi) in-process first.
using System;
using System.Linq;

namespace Phone
{
    static class Program
    {
        const string Help = "[phone] commands: tap <text> [#n], type <field> [#n] <text>, back, alert <answer>, push <key=value ...>, scroll, screen, quit";

        static int Main(string[] args)
        {
            if (args.Contains("--offline"))
                Environment.SetEnvironmentVariable("TORVONEX_NETWORK", "none");

            // The API server stand-in runs in-process, on GRASSAPI_URL (default 127.0.0.1:5080), and
            // the app is pointed at it unless TORVONEX_API says otherwise.
            var server = GrassApi.GrassApiServer.Start(Environment.GetEnvironmentVariable("GRASSAPI_URL") ?? GrassApi.GrassApiServer.DefaultUrl);
            if (Environment.GetEnvironmentVariable("TORVONEX_API") == null)
                Environment.SetEnvironmentVariable("TORVONEX_API", GrassApi.GrassApiServer.BaseUrl(server));

            PhoneHost.Start(() => new TorvoNex.App());
            PhoneHost.Settle();
            PrintScreen();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                int space = line.IndexOf(' ');
                var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
                var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (command == "quit" || command == "exit") break;
                try
                {
                    switch (command)
                    {
                        case "tap": Screen.Tap(rest); break;
                        case "type": TypeCommand(rest); break;
                        case "back": Screen.Back(); break;
                        case "alert": Screen.Alert(rest); break;
                        case "push": Screen.Push(rest); break;
                        case "scroll": Screen.Scroll(); break;
                        case "screen": break;
                        default: Console.WriteLine(Help); continue;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("[phone] " + e.Message.Split('\n')[0]);
                }
                PhoneHost.Settle();
                PrintScreen();
            }
            return 0;
        }

        static void PrintScreen()
        {
            Console.WriteLine("--- screen ---");
            Console.WriteLine(Screen.Describe());
            Console.WriteLine("--------------");
        }

        // The field's name may hold spaces: "quoted", else the longest leading words that name a field.
        static void TypeCommand(string rest)
        {
            string name, text;
            if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0)
            {
                int end = rest.IndexOf('"', 1);
                name = rest.Substring(1, end - 1);
                text = rest.Substring(end + 1).Trim();
            }
            else
            {
                var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                int take = Enumerable.Range(1, Math.Max(0, words.Length - 1)).Reverse()
                    .FirstOrDefault(n => Screen.HasField(string.Join(" ", words.Take(n))));
                if (take == 0) take = 1;
                name = string.Join(" ", words.Take(take));
                text = string.Join(" ", words.Skip(take));
            }
            Screen.Type(name, text);
        }
    }
}
