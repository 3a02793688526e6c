using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorvoNex.Models.APIModels.Login;
using Xamarin.Forms;

namespace TorvoNex.Services
{
    /// <summary>
    /// App-wide settings, the saved login and the flight lookups.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// REST base URL, from the TORVONEX_API setting; by default the API stand-in on this machine.
        /// </summary>
        public static string API_ENDPOINT => Environment.GetEnvironmentVariable("TORVONEX_API") ?? "http://127.0.0.1:5080/rest";

        /// <summary>
        /// Second REST base URL (hotels, airports, receipts), from TORVONEX_API2; else API_ENDPOINT.
        /// </summary>
        public static string API_ENDPOINT2 => Environment.GetEnvironmentVariable("TORVONEX_API2") ?? API_ENDPOINT;

        public static string AppVersion => typeof(Constants).Assembly.GetName().Version.ToString(3);

        const string LOGIN_KEY = "login";
        static Application _loginOwner;
        static LoginModel _login;

        /// <summary>
        /// The saved login reply, read once per application from its persisted properties.
        /// </summary>
        static LoginModel Login
        {
            get
            {
                var app = Application.Current;
                if (app != _loginOwner)
                {
                    _loginOwner = app;
                    _login = app != null && app.Properties.TryGetValue(LOGIN_KEY, out var json)
                        ? JsonConvert.DeserializeObject<LoginModel>((string)json) : null;
                }
                return _login;
            }
        }

        /// <summary>
        /// The logged-in user; null when nobody is logged in.
        /// </summary>
        public static User Me => Login?.Details?.User;

        public static string Authorization => "Bearer " + Login?.Details?.Token?.AccessToken;
        public static string ClientId => Login?.Details?.Token?.ClientId;
        public static string ClientSecret => Login?.Details?.Token?.ClientSecret;
        public static string RefreshToken => Login?.Details?.Token?.RefreshToken;

        /// <summary>
        /// Keeps the login reply (token and user) across starts of the app. The password is not
        /// stored.
        /// </summary>
        public static void SaveLogin(LoginModel login, string password = null)
        {
            _loginOwner = Application.Current;
            _login = login;
            _loginOwner.Properties[LOGIN_KEY] = JsonConvert.SerializeObject(login);
            _loginOwner.SavePropertiesAsync();
        }

        public static void ClearLogin()
        {
            _loginOwner = Application.Current;
            _login = null;
            _loginOwner.Properties.Remove(LOGIN_KEY);
            _loginOwner.SavePropertiesAsync();
        }

        #region Flight lookups
        public static readonly List<(string Code, string Name)> AirlineNames = new List<(string Code, string Name)>
        {
            ("GA", "Garuda Indonesia"),
            ("QG", "Citilink"),
            ("JT", "Lion Air"),
            ("ID", "Batik Air"),
            ("IW", "Wings Air"),
            ("IU", "Super Air Jet"),
            ("SJ", "Sriwijaya Air"),
            ("IN", "NAM Air"),
            ("QZ", "Indonesia AirAsia"),
            ("8B", "TransNusa"),
        };

        /// <summary>
        /// The airlines searched one by one for a domestic flight.
        /// </summary>
        public static readonly string[] AirlineCodes = AirlineNames.Select(x => x.Code).ToArray();

        /// <summary>
        /// The airline code as the fare request of an international or return search takes it.
        /// </summary>
        public static string AcGlobal(string airlineCode) => airlineCode?.Trim().ToUpperInvariant();

        /// <summary>
        /// Cabin of a booking sub-class: the business classes are C, D, I, J and Z; every other
        /// sub-class is economy.
        /// </summary>
        public static string AcToName(string airlineCode, string subClass) =>
            new[] { "C", "D", "I", "J", "Z" }.Contains(subClass?.Trim().ToUpperInvariant()) ? "Business" : "Economy";

        public class IndoAirport
        {
            public string Id { get; set; }
            public string City { get; set; }
            public string Name { get; set; }
        }

        static readonly List<IndoAirport> IndoAirports = new List<IndoAirport>
        {
            new IndoAirport { Id = "CGK", City = "Jakarta", Name = "Soekarno-Hatta International Airport" },
            new IndoAirport { Id = "HLP", City = "Jakarta", Name = "Halim Perdanakusuma International Airport" },
            new IndoAirport { Id = "SUB", City = "Surabaya", Name = "Juanda International Airport" },
            new IndoAirport { Id = "DPS", City = "Denpasar", Name = "I Gusti Ngurah Rai International Airport" },
            new IndoAirport { Id = "KNO", City = "Medan", Name = "Kualanamu International Airport" },
            new IndoAirport { Id = "UPG", City = "Makassar", Name = "Sultan Hasanuddin International Airport" },
            new IndoAirport { Id = "YIA", City = "Yogyakarta", Name = "Yogyakarta International Airport" },
            new IndoAirport { Id = "SRG", City = "Semarang", Name = "Jenderal Ahmad Yani International Airport" },
            new IndoAirport { Id = "BPN", City = "Balikpapan", Name = "Sultan Aji Muhammad Sulaiman Airport" },
            new IndoAirport { Id = "PLM", City = "Palembang", Name = "Sultan Mahmud Badaruddin II Airport" },
        };

        /// <summary>
        /// An unknown code gives an airport whose city and name are the code itself.
        /// </summary>
        public static IndoAirport AirportCodeToName(string code) =>
            IndoAirports.FirstOrDefault(x => x.Id == code) ?? new IndoAirport { Id = code, City = code, Name = code };

        public class Nationality
        {
            public string Name { get; set; }
        }

        public static readonly List<Nationality> Nationlities = new[]
        {
            "Indonesia", "Malaysia", "Singapura", "Brunei Darussalam", "Thailand", "Filipina", "Vietnam",
            "Timor Leste", "Australia", "Jepang", "Korea Selatan", "Tiongkok", "India", "Arab Saudi",
            "Belanda", "Inggris", "Amerika Serikat",
        }.Select(n => new Nationality { Name = n }).ToList();
        #endregion
    }
}
