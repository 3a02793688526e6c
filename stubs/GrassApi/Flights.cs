// Stand-in for the TorvoNex app's REST backend: the flight area (airports and schedules).
//
// data/airports.json: {"domestic": [...], "international": [...]}, airports as the app's Airport reads
// them: id (code), name, city, country, t and g (latitude, longitude).
// data/flights.json: {"nta", "estimate": the NTA and the agent's price as rates of a fare,
// "airlines": {<code>: {"classes": [{sub, fare (one adult, one leg), seats}],
// "flights": [{no, org, des, time "HH:mm", minutes}], "connections": [[flight numbers in order]]}}}.
// Every flight flies daily; a connection's leg that would leave before the previous one lands flies
// the next day. A class of a leg on a day has a fare id "GA410-20261215-Y" (flight, date, class);
// its seats left are the class's seats less Booked[id] (seats taken this run).
//
// GET  /rest/airports/domestic, /rest/airports/international (no token) -> the list as is.
// POST /rest/airlines/get_schedule  "Authorization: Bearer <access token>", body SearchDomestic or
//      SearchIntl {org, des, flight "O"/"R", tgl_dep, tgl_ret (for "R"), adt, chd, inf, ac}: the
//      journeys (direct flights and connections) from org to des on tgl_dep, and for "R" from des to
//      org on tgl_ret, with their fares; a class without seats left is left out, and so is a journey
//      with a leg without any.
//   with "ac" (SearchDomestic) -> ScheduleDomesticModel of that airline: details{ac,
//      schedule{departure, return}}, a journey {Flights: [{FlightNo, Transit "0", STD, STA, ETD, ETA
//      "yyyy-MM-dd HH:mm", Durasi (minutes)}], Fares: one list per leg, cheapest first, of {SubClass,
//      SeatAvb, TotalFare, NTA, EstimationPrice, selectedIDdep (return: selectedIDret)}}; Garuda (GA)
//      legs carry only their cheapest class (get_schedule_class gives the others).
//   without "ac" (SearchIntl) -> ScheduleIntlModel of all airlines: details{org, des, flight, tgl_dep,
//      tgl_ret, adt, chd, inf, schedule{departure, return}}, a journey {ac, durasi (minutes from the
//      first departure to the last arrival), Flights: [{ac, FlightNo, STD, STA, ETD, ETA}], Fares:
//      [{seatAvl, price, TotalFare, NTA, EstimationPrice, selectedIDdep|ret}]}: one fare, each leg's
//      cheapest class, summed; the ids of its legs joined by ",".
//   no journey out -> 404 "Jadwal tidak ditemukan"; unknown or expired token -> 401.

using System.Globalization;
using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Flights
{
    sealed record Leg(string Ac, string No, string Org, string Des, TimeSpan Time, long Minutes);
    sealed record Class(string Sub, long Fare, long Seats);
    /// <summary>A leg flown on a day, with its classes that have seats left (cheapest first) and their ids.</summary>
    sealed record Flown(Leg Leg, DateTime Etd, DateTime Eta, List<(Class Class, string Id, long Left)> Fares);

    readonly JsonObject airports;
    readonly double nta, estimate;
    readonly Dictionary<string, List<Class>> classes = new();
    readonly List<List<Leg>> journeys = new();

    /// <summary>Seats taken this run, by fare id.</summary>
    public readonly Dictionary<string, long> Booked = new();

    public Flights(JsonObject airportData, JsonObject data)
    {
        airports = airportData;
        nta = (double)data["nta"];
        estimate = (double)data["estimate"];
        foreach (var (ac, airline) in data["airlines"].AsObject())
        {
            classes[ac] = airline["classes"].AsArray()
                .Select(c => new Class((string)c["sub"], (long)c["fare"], (long)c["seats"])).OrderBy(c => c.Fare).ToList();
            var legs = airline["flights"].AsArray().Select(f => new Leg(ac, (string)f["no"], (string)f["org"], (string)f["des"],
                TimeSpan.Parse((string)f["time"], CultureInfo.InvariantCulture), (long)f["minutes"])).ToList();
            journeys.AddRange(legs.Select(l => new List<Leg> { l }));
            journeys.AddRange(airline["connections"].AsArray()
                .Select(c => c.AsArray().Select(no => legs.Single(l => l.No == (string)no)).ToList()));
        }
    }

    public void Map(RouteGroupBuilder rest, Accounts accounts)
    {
        rest.MapGet("/airports/domestic", () => Results.Text(airports["domestic"].ToJsonString(), "application/json"));
        rest.MapGet("/airports/international", () => Results.Text(airports["international"].ToJsonString(), "application/json"));

        rest.MapPost("/airlines/get_schedule", async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            if (body == null) return Json.Reply(400, "Format permintaan tidak valid", http: 400);
            if (accounts.FindByAccess(Json.Bearer(req)) == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
            string ac = Json.Str(body, "ac"), org = Json.Str(body, "org"), des = Json.Str(body, "des");
            bool roundTrip = Json.Str(body, "flight") == "R";
            if (!Day(Json.Str(body, "tgl_dep"), out var dep) || (roundTrip && !Day(Json.Str(body, "tgl_ret"), out _)))
                return Json.Reply(400, "Tanggal tidak valid");
            Day(Json.Str(body, "tgl_ret"), out var ret);
            if (string.IsNullOrEmpty(ac)) ac = null;

            var departure = Find(ac, org, des, dep);
            if (departure.Count == 0) return Json.Reply(404, "Jadwal tidak ditemukan");
            var back = roundTrip ? Find(ac, des, org, ret) : null;
            if (ac != null)
                return Json.Reply(200, "Jadwal ditemukan", new
                {
                    ac,
                    schedule = new
                    {
                        departure = departure.Select(j => Domestic(j, "selectedIDdep")),
                        @return = back?.Select(j => Domestic(j, "selectedIDret")),
                    },
                });
            return Json.Reply(200, "Jadwal ditemukan", new
            {
                org, des, flight = Json.Str(body, "flight"), tgl_dep = Json.Str(body, "tgl_dep"), tgl_ret = Json.Str(body, "tgl_ret"),
                adt = Json.Str(body, "adt"), chd = Json.Str(body, "chd"), inf = Json.Str(body, "inf"),
                schedule = new
                {
                    departure = departure.Select(j => Intl(j, "selectedIDdep")),
                    @return = back?.Select(j => Intl(j, "selectedIDret")),
                },
            });
        });
    }

    static bool Day(string text, out DateTime day) =>
        DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day);

    static string Time(DateTime t) => t.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    long Rate(long fare, double rate) => (long)Math.Round(fare * rate);

    /// <summary>The journeys (of one airline, or of all when ac is null) from org to des leaving on day, each leg flown.</summary>
    List<List<Flown>> Find(string ac, string org, string des, DateTime day)
    {
        var found = new List<List<Flown>>();
        foreach (var journey in journeys.Where(j => (ac == null || j[0].Ac == ac) && j[0].Org == org && j[^1].Des == des))
        {
            var flown = new List<Flown>();
            DateTime landed = DateTime.MinValue;
            foreach (var leg in journey)
            {
                var etd = day.Date + leg.Time;
                while (etd < landed) etd = etd.AddDays(1);
                landed = etd.AddMinutes(leg.Minutes);
                var fares = classes[leg.Ac]
                    .Select(c => (Class: c, Id: $"{leg.No}-{etd:yyyyMMdd}-{c.Sub}"))
                    .Select(c => (c.Class, c.Id, Left: c.Class.Seats - Booked.GetValueOrDefault(c.Id)))
                    .Where(c => c.Left > 0).ToList();
                flown.Add(new Flown(leg, etd, landed, fares));
            }
            if (flown.All(f => f.Fares.Count > 0)) found.Add(flown);
        }
        return found;
    }

    object Domestic(List<Flown> journey, string idKey) => new
    {
        Flights = journey.Select(f => new
        {
            FlightNo = f.Leg.No, Transit = "0", STD = f.Leg.Org, STA = f.Leg.Des,
            ETD = Time(f.Etd), ETA = Time(f.Eta), Durasi = f.Leg.Minutes.ToString(CultureInfo.InvariantCulture),
        }),
        Fares = journey.Select(f => f.Fares.Take(f.Leg.Ac == "GA" ? 1 : f.Fares.Count).Select(c => new Dictionary<string, object>
        {
            ["SubClass"] = c.Class.Sub, ["SeatAvb"] = c.Left, ["TotalFare"] = c.Class.Fare,
            ["NTA"] = Rate(c.Class.Fare, nta), ["EstimationPrice"] = Rate(c.Class.Fare, estimate), [idKey] = c.Id,
        })),
    };

    object Intl(List<Flown> journey, string idKey)
    {
        long fare = journey.Sum(f => f.Fares[0].Class.Fare);
        return new
        {
            ac = journey[0].Leg.Ac,
            durasi = (long)(journey[^1].Eta - journey[0].Etd).TotalMinutes,
            Flights = journey.Select(f => new { ac = f.Leg.Ac, FlightNo = f.Leg.No, STD = f.Leg.Org, STA = f.Leg.Des, ETD = Time(f.Etd), ETA = Time(f.Eta) }),
            Fares = new[]
            {
                new Dictionary<string, object>
                {
                    ["seatAvl"] = journey.Min(f => f.Fares[0].Left), ["price"] = fare, ["TotalFare"] = fare,
                    ["NTA"] = Rate(fare, nta), ["EstimationPrice"] = Rate(fare, estimate),
                    [idKey] = string.Join(",", journey.Select(f => f.Fares[0].Id)),
                },
            },
        };
    }
}
