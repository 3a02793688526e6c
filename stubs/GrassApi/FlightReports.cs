// Stand-in for the TorvoNex app's REST backend: the flight reports, over the run's flight transactions
// (Flights.Transactions, the store /airlines/booking and /airlines/booking_issued add to).
//
// data/flight_transactions.json: {"transactions": [...]}, each in the app's ReportTransaction shape but for
// its id (its place in the list + 1), user_id being the agent's. Seeded times are offsets from the server's
// start (see Dated): "@-2h" (hours: "yyyy-MM-dd HH:mm"), "@5d 09:00" (a day and a time), "@5d" (a day).
// All routes but the receipt need "Authorization: Bearer <access token>" (else 401 "Sesi anda telah
// kadaluarsa, ...") and see only the user's own transactions.
// POST /rest/airlines/reports {start_date, end_date} -> FlightReportModel: details = the user's transactions
//      created in those days (both included), oldest first.
// POST /rest/airlines/reports/detail {id} -> FlightReportDetailModel: details{transactions}; an unknown or
//      another user's id -> 404 "Transaksi tidak ditemukan" (as for the routes below).
// POST /rest/airlines/issued {id} -> FlightCancelBooking: a "booking" whose expired has not passed becomes
//      "issued" (expired dropped), its total_fare paid from the deposit ("FLIGHT|<id>|<pnr>"); short -> 400
//      "Saldo tidak mencukupi" and the booking is kept; anything else -> 400 "Booking tidak dapat diterbitkan".
// POST /rest/airlines/cancel_booking {id}: a "booking" becomes "cancel"; else 400 "Booking tidak dapat dibatalkan".
// GET  /airlines/receipt/{id}?service_fee=<rupiah> (site root, no session) -> the e-ticket as HTML: PNRs,
//      legs, passengers, fare, fee and total (fare + fee); unknown id -> HTTP 404.

using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GrassApi;

public sealed class FlightReports
{
    readonly Flights flights;
    readonly Accounts accounts;

    public FlightReports(Flights flights, Accounts accounts, JsonObject data)
    {
        this.flights = flights;
        this.accounts = accounts;
        var start = DateTime.Now;
        lock (flights.gate)
            foreach (var seed in data["transactions"].AsArray())
            {
                var t = Dated(seed.DeepClone(), start).AsObject();
                t["id"] = (long)flights.Transactions.Count + 1;
                flights.Transactions.Add(t);
            }
    }

    /// <summary>
    /// The seed with each offset text ("@-2h", "@5d 09:00", "@5d") made a time from start: hours
    /// from start, else the day that many days from start's, at the time given.
    /// </summary>
    internal static JsonNode Dated(JsonNode node, DateTime start)
    {
        if (node is JsonArray array)
            foreach (var item in array) Dated(item, start);
        if (node is JsonObject o)
            foreach (var key in o.Select(p => p.Key).ToList())
            {
                var m = Regex.Match(Json.Str(o, key) ?? "", @"^@([+-]?\d+)([hd])(?: (\d\d:\d\d))?$");
                if (!m.Success) { Dated(o[key], start); continue; }
                int n = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                var day = start.Date.AddDays(n);
                o[key] = m.Groups[2].Value == "h" ? Flights.Time(start.AddHours(n))
                    : m.Groups[3].Success ? Flights.Time(day + TimeSpan.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture))
                    : day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
        return node;
    }

    internal static DateTime Created(JsonObject o) =>
        DateTime.ParseExact((string)o["created_at"], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    public void Map(IEndpointRouteBuilder site, RouteGroupBuilder rest)
    {
        rest.MapPost("/airlines/reports", (HttpRequest req) => flights.Handle(req, accounts, Reports));
        rest.MapPost("/airlines/reports/detail", (HttpRequest req) => flights.Handle(req, accounts, (body, account) =>
            Mine(body, account) is JsonObject t ? Json.Reply(200, "Berhasil mendapatkan detail report", new { transactions = t }) : NotFound()));
        rest.MapPost("/airlines/issued", (HttpRequest req) => flights.Handle(req, accounts, Issue));
        rest.MapPost("/airlines/cancel_booking", (HttpRequest req) => flights.Handle(req, accounts, Cancel));
        site.MapGet("/airlines/receipt/{id}", (long id, string service_fee) => Receipt(id, service_fee));
    }

    static IResult NotFound() => Json.Reply(404, "Transaksi tidak ditemukan");

    JsonObject Mine(JsonObject body, Accounts.Account account) => flights.Transactions.FirstOrDefault(t =>
        Json.Str(t, "id") == Json.Str(body, "id") && (long)t["user_id"] == (long)account.User["id"]);

    IResult Reports(JsonObject body, Accounts.Account account)
    {
        var inRange = Deposits.Range(body);
        if (inRange == null) return Json.Reply(400, "Tanggal laporan tidak valid");
        var mine = flights.Transactions.Where(t => (long)t["user_id"] == (long)account.User["id"] && inRange(Created(t))).ToList();
        return Json.Reply(200, $"{mine.Count} transaksi pesawat", mine);
    }

    static bool Open(JsonObject t) => (string)t["status"] == "booking";

    IResult Issue(JsonObject body, Accounts.Account account)
    {
        if (Mine(body, account) is not JsonObject t) return NotFound();
        if (!Open(t) || DateTime.ParseExact((string)t["expired"], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) <= DateTime.Now)
            return Json.Reply(400, "Booking tidak dapat diterbitkan");
        if (accounts.AddBalance(account, -(long)t["total_fare"], $"FLIGHT|{t["id"]}|{t["pnr"]}") == null)
            return Json.Reply(400, "Saldo tidak mencukupi");
        t["status"] = "issued";
        t.Remove("expired");
        return Json.Reply(200, "Tiket berhasil diterbitkan");
    }

    IResult Cancel(JsonObject body, Accounts.Account account)
    {
        if (Mine(body, account) is not JsonObject t) return NotFound();
        if (!Open(t)) return Json.Reply(400, "Booking tidak dapat dibatalkan");
        t["status"] = "cancel";
        return Json.Reply(200, "Booking berhasil dibatalkan");
    }

    IResult Receipt(long id, string fee)
    {
        JsonObject t;
        lock (flights.gate) t = flights.Transactions.FirstOrDefault(x => (long)x["id"] == id)?.DeepClone().AsObject();
        if (t == null) return Results.Text("Transaksi tidak ditemukan", statusCode: 404);
        long.TryParse(fee, out var serviceFee);
        long total = (long)t["total_fare"];
        static string H(object o) => WebUtility.HtmlEncode(o?.ToString());
        var legs = t["booking"].AsArray().SelectMany(b => b["itineraries"].AsArray()).ToList();
        var rows = new List<string>
        {
            $"<h1>E-TIKET PESAWAT</h1><p>No. Transaksi: {t["id"]}<br>Status: {H(t["status"])}<br>" +
            $"Kode Booking (PNR): {H(string.Join(", ", legs.Select(l => (string)l["pnr"]).Distinct()))}</p><table>",
        };
        rows.AddRange(legs.Select(l => $"<tr><td>{H(l["flight_number"])} ({H(l["class"])})</td><td>{H(l["std"])} {H(l["etd"])}</td>" +
            $"<td>{H(l["sta"])} {H(l["eta"])}</td><td>{((string)l["depart_return_id"] == "r" ? "Pulang" : "Pergi")}</td></tr>"));
        rows.Add("</table><p>Penumpang:<br>" + string.Join("<br>", t["passengers"].AsArray()
            .Select(p => H($"{p["title"]} {p["first_name"]} {p["last_name"]} ({p["type"]})"))) + "</p>");
        rows.Add($"<p>Harga: {Hotels.Idr(total)}<br>Biaya layanan: {Hotels.Idr(serviceFee)}<br>Total: {Hotels.Idr(total + serviceFee)}</p>");
        return Results.Content("<html><body>" + string.Join("\n", rows) + "</body></html>\n", "text/html");
    }
}
