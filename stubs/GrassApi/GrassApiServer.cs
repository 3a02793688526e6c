// Stand-in for the TorvoNex app's REST backend (the server behind IGrassAPI), for local runs and tests.
//
// Everything is under /rest (the app's base URL is e.g. http://127.0.0.1:5080/rest).
// Each area has one file of routes and one data file in data/:
//   Auth.cs      GET  /rest/get_token, POST /rest/get_access           data/users.json (with Accounts.cs)
//   Deposits.cs  POST /rest/deposits/balance                            (balances from data/users.json)
//                POST /rest/deposits/{bank_lists,ticket,ticket/histories,ticket/cancel,histories}  data/banks.json
//   Banners.cs   GET  /rest/exec?banner=...                             data/banners.json
//   Tours.cs     GET  /rest/tours                                       data/tours.json
//   Ppob.cs      POST /rest/ppob/..., /rest/pulsa/...                   data/ppob.json, data/pulsa.json
//   Products.cs  GET /rest/exec (no other key), /rest/products, /rest/carts; POST /rest/products/show,
//                /rest/carts, /rest/registration/cost, /rest/orders[/reports[/detail]]
//                data/cbo_products.json, data/products.json, data/couriers.json (with data/locations.json)
//   Registration.cs  GET /rest/registration/{provinces,cities,subdistricts}, POST .../send  data/locations.json
//   SubAgents.cs POST /rest/users/subagent[/registration|/configuration], /users/reset_device  (data/users.json)
//   Flights.cs   GET  /rest/airports/..., POST /rest/airlines/{get_schedule,get_schedule_class,get_fare,booking,booking_issued}
//                                                                       data/airports.json, data/flights.json
//   FlightReports.cs POST /rest/airlines/{reports[/detail],issued,cancel_booking}, GET /airlines/receipt/{id}
//                                                                       data/flight_transactions.json (into Flights' store)
//   Sppd.cs      POST /rest/sppd/request                                data/sppd_requests.json
//   Academy.cs   GET  /rest/exec?cbo_content=..., ?cbo_tools=...        data/academy.json
//   News.cs      POST /rest/supports/news                               data/news.json
//   Trains.cs    POST /rest/trains/..., GET /trains/receipt/{id}         data/trains.json
//   Hotels.cs    GET  /rest/hotels/cities, POST /rest/hotels/..., GET /hotels/receipt/{id}  data/hotels.json
// /rest/exec is shared by several app calls that differ only by their query key; the table in
// MapExec below sends each key to its area, and a request with none of them to the key "".
//
// Test-only helpers (not part of the app's API):
//   POST /rest/_stub/deposit {"username": "budi", "amount": 250000}
//        adds amount (a whole number, may be negative) to the user's balance for this run; answers
//        like /deposits/balance with the new balance. Unknown user: HTTP 404; bad amount or a balance
//        that would go below 0: HTTP 400.
//   POST /rest/_stub/topup/accept {"ticket_id": 1}
//        a waiting top-up ticket becomes "accepted" and its nominal is added to the balance.
//   POST /rest/_stub/expire {"username": "budi"}
//        ends every session of the user, so its access tokens get status 401 and its refresh tokens
//        the "kadaluarsa" answer.
//
// Conventions: app-level outcomes (wrong password, unknown token, expired session) come back as
// HTTP 200 with the outcome in status.code (200, 400, 401, ...) and status.message[0] in Indonesian,
// because that is what the app reads.
// Null fields are left out. Dates are "yyyy-MM-dd HH:mm" as the app's
// JsonConvert.DefaultSettings expects. State (guest tokens, balances) lives for one server run;
// every Start() begins again from the data files, but for the logins, which are kept across runs
// in torvonex-grassapi/logins.json under the system's temporary folder (Accounts.cs).

using System.Text.Json;
using System.Text.Json.Nodes;

namespace GrassApi;

public static class GrassApiServer
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>Builds and starts (without blocking) the server; "http://127.0.0.1:0" picks a free port.</summary>
    public static WebApplication Start(string url)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();

        var rest = app.MapGroup("/rest");
        var accounts = new Accounts(Json.Load("users.json"));
        var banners = new Banners(Json.Load("banners.json"));
        Auth.Map(rest, accounts);
        Deposits.Map(rest, accounts, Json.Load("banks.json"));
        Tours.Map(rest, accounts, Json.Load("tours.json"));
        new Ppob(accounts, Json.Load("ppob.json"), Json.Load("pulsa.json")).Map(rest);
        var products = new Products(accounts, Json.Load("cbo_products.json"), Json.Load("products.json"), Json.Load("couriers.json"), Json.Load("locations.json"));
        products.Map(rest);
        Registration.Map(rest, accounts, Json.Load("locations.json"));
        SubAgents.Map(rest, accounts);
        var flights = new Flights(Json.Load("airports.json"), Json.Load("flights.json"));
        flights.Map(rest, accounts);
        new FlightReports(flights, accounts, Json.Load("flight_transactions.json")).Map(app, rest);
        Sppd.Map(rest, accounts, Json.Load("sppd_requests.json"));
        News.Map(rest, accounts, Json.Load("news.json"));
        var academy = new Academy(Json.Load("academy.json"));
        Trains.Map(app, rest, accounts);
        new Hotels(Json.Load("hotels.json"), accounts).Map(app, rest);
        MapExec(rest, new Dictionary<string, Func<string, IResult>>
        {
            [""] = products.Catalogue,
            ["banner"] = banners.Exec,
            ["cbo_content"] = academy.Contents,
            ["cbo_tools"] = academy.Tools,
        });

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    /// <summary>The base URL the app would use, e.g. "http://127.0.0.1:41234/rest".</summary>
    public static string BaseUrl(WebApplication app) => app.Urls.First().TrimEnd('/') + "/rest";

    // GET /rest/exec?<key>=... : the first known query key picks the handler; none: the handler of "".
    static void MapExec(RouteGroupBuilder rest, Dictionary<string, Func<string, IResult>> byKey)
    {
        rest.MapGet("/exec", (HttpRequest req) =>
        {
            foreach (var (key, handler) in byKey)
                if (req.Query.ContainsKey(key))
                    return handler(req.Query[key].ToString());
            return byKey[""]("");
        });
    }
}

/// <summary>JSON helpers shared by the areas.</summary>
public static class Json
{
    static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = null,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
    };

    public static string DataDir => Path.Combine(AppContext.BaseDirectory, "data");

    public static JsonObject Load(string file) =>
        JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, file))).AsObject();

    /// <summary>{status{code, confirm, message[]}, details} — the envelope of every app reply.</summary>
    public static IResult Reply(long code, string message, object details = null, int http = 200) =>
        Results.Json(new
        {
            status = new { code, confirm = code == 200 ? "success" : "failed", message = new[] { message } },
            details,
        }, Options, statusCode: http);

    /// <summary>The body as a JSON object; an empty body is {}; null when it is not a JSON object.</summary>
    public static async Task<JsonObject> ReadBody(HttpRequest req)
    {
        using var reader = new StreamReader(req.Body);
        var text = await reader.ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(text)) return new JsonObject();
        try { return JsonNode.Parse(text) as JsonObject; }
        catch (JsonException) { return null; }
    }

    /// <summary>A field as text whether it came as a string or a number; null when absent.</summary>
    public static string Str(JsonObject o, string key) =>
        o[key] is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : null;

    /// <summary>The token of an "Authorization: Bearer ..." header (a bare token is taken too).</summary>
    public static string Bearer(HttpRequest req)
    {
        string h = req.Headers.Authorization.ToString().Trim();
        if (h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) h = h.Substring(7).Trim();
        return h.Length == 0 ? null : h;
    }
}
