using System;
using System.IO;
using System.Linq;
using GrassApi;
using Microsoft.AspNetCore.Builder;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorvoNex.Tests
{
    /// <summary>
    /// A test that starts the app on the phone stand-in, against its own API stand-in on a free
    /// loopback port, with an empty app storage.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        protected readonly WebApplication Server;
        protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

        protected PhoneTest()
        {
            PhoneHost.Install();
            // An earlier test's popups close now, before the storage is emptied, not in the next start.
            PhoneHost.Reset();
            Server = GrassApiServer.Start("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("TORVONEX_API", GrassApiServer.BaseUrl(Server));
            Environment.SetEnvironmentVariable("TORVONEX_NETWORK", null);
            if (File.Exists(PhoneHost.PropertiesFile))
                File.Delete(PhoneHost.PropertiesFile);
            // As in a new process: no SPPD passenger left by an earlier test's request page.
            ViewModels.SPPD.SppdAirlinePageViewModel.paxes = null;
        }

        protected static App StartApp()
        {
            var app = PhoneHost.Start(() => new App());
            PhoneHost.Settle();
            return app;
        }

        /// <summary>The page the user sees under any popup.</summary>
        protected static Xamarin.Forms.Page MainPageTop() =>
            PhoneHost.Run(() => ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage);

        protected static void Login(string user, string password)
        {
            Screen.Type("User Id", user);
            Screen.Type("Password", password);
            Screen.Tap("LOGIN");
        }

        protected static string LastAlert() => PhoneHost.Dialogs.LastOrDefault()?.Message;

        /// <summary>Starts the app, logs in, waits for the dashboard and closes its tutorial.</summary>
        protected static TorvoNex.Views.Dashboard.DashboardTabbed LogInAs(string user = "budi", string password = "agen123")
        {
            StartApp();
            Login(user, password);
            Assert.True(PhoneHost.RunUntil(() => MainPageTop() is TorvoNex.Views.Dashboard.DashboardTabbed, Wait));
            PhoneHost.Settle();
            PhoneHost.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
            return (TorvoNex.Views.Dashboard.DashboardTabbed)MainPageTop();
        }

        /// <summary>Waits until the screen shows this text.</summary>
        protected static bool Shows(string text) => PhoneHost.RunUntil(() => Screen.Describe().Contains(text), Wait);

        /// <summary>Taps and lets the app settle.</summary>
        protected static void Tap(string text)
        {
            Screen.Tap(text);
            PhoneHost.Settle();
        }

        /// <summary>The list rows on the screen.</summary>
        protected static string[] Rows() => Screen.Describe().Split('\n').Where(l => l.StartsWith("Row: ")).ToArray();

        /// <summary>The element and everything inside it.</summary>
        protected static System.Collections.Generic.IEnumerable<Xamarin.Forms.Element> Tree(Xamarin.Forms.Element e) =>
            new[] { e }.Concat(e.LogicalChildren.SelectMany(Tree));

        /// <summary>Waits for an alert with this message.</summary>
        protected static bool Alerted(string message) => PhoneHost.RunUntil(() => LastAlert() == message, Wait);

        /// <summary>The logged-in user's deposit, as the API stand-in tells it.</summary>
        protected static long Balance()
        {
            using var http = new System.Net.Http.HttpClient();
            var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, TorvoNex.Services.Constants.API_ENDPOINT + "/deposits/balance")
                { Content = new System.Net.Http.StringContent("{}") };
            request.Headers.TryAddWithoutValidation("Authorization", PhoneHost.Run(() => TorvoNex.Services.Constants.Authorization));
            var reply = Newtonsoft.Json.Linq.JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            return (long)decimal.Parse((string)reply["details"]["deposit"], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Posts JSON to the API stand-in (its test helpers under /_stub); fails on an HTTP error.</summary>
        protected void PostToServer(string path, string json)
        {
            using var http = new System.Net.Http.HttpClient();
            http.PostAsync(GrassApiServer.BaseUrl(Server) + path,
                new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
            Server.StopAsync().Wait();
            ((IDisposable)Server).Dispose();
        }
    }
}
