// Stand-in for the TorvoNex app's REST backend: the flight area (airports and schedules).
//
// data/airports.json: {"domestic": [...], "international": [...]}, airports as the app's Airport reads
// them: id (code), name, city, country, t and g (latitude, longitude).
// data/flights.json: {"nta", "estimate": the NTA and the agent's price as rates of a fare, "child",
// "infant": a child's and an infant's fare as rates of an adult's, "time_limit": minutes a booking
// stays unissued, "airlines": {<code>: {"classes": [{sub, fare (one adult, one leg), seats}],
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
// POST /rest/airlines/get_schedule_class {selectedIDdep: fare ids of the legs, joined by ","} ->
//      ScheduleDomesticModel: departure = one journey of those legs with all their classes.
// POST /rest/airlines/get_fare (SearchDomestic or SearchIntl) {selectedIDdep, selectedIDret (fare ids
//      joined by ","), adt, chd, inf} -> FareUpdated: details{fare_id, TotalAmount = the classes' adt x
//      fare + chd x child fare + inf x infant fare, NTA and EstimationPrice alike, schedule (the legs)};
//      the quote is kept by its fare_id. Unknown id or a class with fewer seats left than adt + chd -> 400.
// POST /rest/airlines/booking {fare_id, name, phone, email, passengers: JSON text of [{type, title,
//      first_name, last_name, birth_date, phone, national, passport...}]} -> FlightReportDetailModel:
//      details{transactions: the ReportTransaction (status "booking", pnr, expired = now + time_limit)};
//      the quote's seats are taken and the transaction kept in Transactions. An unknown or used
//      fare_id, a passenger count unlike the quote's, an empty name or contact field -> 400.
// POST /rest/airlines/booking_issued: the same with status "issued", and the agent's price (the
//      estimate when below the total) is paid from the deposit ("FLIGHT|<id>|<pnr>"); short -> 400
//      "Saldo tidak mencukupi" and nothing is kept.

using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Flights
{
    sealed record Leg(string Ac, string No, string Org, string Des, TimeSpan Time, long Minutes);
    sealed record Class(string Sub, long Fare, long Seats);
    /// <summary>A leg flown on a day, with its classes that have seats left (cheapest first) and their ids.</summary>
    sealed record Flown(Leg Leg, DateTime Etd, DateTime Eta, List<(Class Class, string Id, long Left)> Fares);

    /// <summary>A class of a leg on a day, as a fare id names it.</summary>
    sealed record Picked(string Id, Leg Leg, Class Class, DateTime Etd);
    /// <summary>A fare quote: the picked classes out and back and the passengers counted.</summary>
    sealed record Quote(List<Picked> Dep, List<Picked> Ret, long Adt, long Chd, long Inf, long Total, long Nta, long Estimate)
    {
        public bool Used;
        /// <summary>What the agent pays: the estimate when it is below the total.</summary>
        public long Real => Estimate > 0 && Estimate < Total ? Estimate : Total;
    }

    readonly JsonObject airports;
    readonly double nta, estimate, child, infant, timeLimit;
    readonly Dictionary<string, List<Class>> classes = new();
    readonly List<List<Leg>> journeys = new();
    readonly Dictionary<string, Quote> quotes = new();
    internal readonly object gate = new();

    /// <summary>Seats taken this run, by fare id.</summary>
    public readonly Dictionary<string, long> Booked = new();

    /// <summary>
    /// The flight transactions of this run (booked and issued), oldest first: each in the app's
    /// ReportTransaction shape, its user_id the agent who made it.
    /// </summary>
    public readonly List<JsonObject> Transactions = new();

    public Flights(JsonObject airportData, JsonObject data)
    {
        airports = airportData;
        nta = (double)data["nta"];
        estimate = (double)data["estimate"];
        child = (double)data["child"];
        infant = (double)data["infant"];
        timeLimit = (double)data["time_limit"];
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
        rest.MapPost("/airlines/get_schedule_class", (HttpRequest req) => Handle(req, accounts, ScheduleClass));
        rest.MapPost("/airlines/get_fare", (HttpRequest req) => Handle(req, accounts, Fare));
        rest.MapPost("/airlines/booking", (HttpRequest req) => Handle(req, accounts, (body, account) => Book(body, account, accounts, false)));
        rest.MapPost("/airlines/booking_issued", (HttpRequest req) => Handle(req, accounts, (body, account) => Book(body, account, accounts, true)));
    }

    internal async Task<IResult> Handle(HttpRequest req, Accounts accounts, Func<JsonObject, Accounts.Account, IResult> route)
    {
        var body = await Json.ReadBody(req);
        var session = accounts.FindByAccess(Json.Bearer(req));
        if (session == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
        lock (gate) return route(body, session.Account);
    }

    static long Count(JsonObject body, string key) => long.TryParse(Json.Str(body, key), out var n) ? n : 0;

    /// <summary>The classes the fare ids (joined by ",") name, in order; null when one is unknown.</summary>
    List<Picked> Pick(string ids)
    {
        var picked = new List<Picked>();
        foreach (var id in (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var p = id.Split('-');
            var leg = p.Length == 3 ? journeys.FirstOrDefault(j => j.Count == 1 && j[0].No == p[0])?[0] : null;
            var cls = leg == null ? null : classes[leg.Ac].FirstOrDefault(c => c.Sub == p[2]);
            if (cls == null || !DateTime.TryParseExact(p[1], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                return null;
            picked.Add(new Picked(id, leg, cls, day + leg.Time));
        }
        return picked;
    }

    long Left(Picked p) => p.Class.Seats - Booked.GetValueOrDefault(p.Id);

    /// <summary>A class with fewer seats left than the passengers who sit (adults and children); null when all fit.</summary>
    IResult Short(IEnumerable<Picked> picked, long seats) =>
        picked.FirstOrDefault(p => Left(p) < seats) is Picked p
            ? Json.Reply(400, $"Kursi {p.Leg.No} kelas {p.Class.Sub} tidak mencukupi") : null;

    /// <summary>Total, NTA and estimate of the classes for the passengers: each type's fare is a rate of the adult's.</summary>
    (long Total, long Nta, long Estimate) Price(IEnumerable<Picked> picked, long adt, long chd, long inf)
    {
        long total = 0, n = 0, est = 0;
        foreach (var p in picked)
            foreach (var (count, fare) in new[] { (adt, p.Class.Fare), (chd, Rate(p.Class.Fare, child)), (inf, Rate(p.Class.Fare, infant)) })
            {
                total += count * fare;
                n += count * Rate(fare, nta);
                est += count * Rate(fare, estimate);
            }
        return (total, n, est);
    }

    IResult ScheduleClass(JsonObject body, Accounts.Account account)
    {
        var picked = Pick(Json.Str(body, "selectedIDdep"));
        if (picked == null || picked.Count == 0) return Json.Reply(400, "Jadwal tidak ditemukan");
        var journey = picked.Select(p => Fly(p.Leg, p.Etd)).ToList();
        return Json.Reply(200, "Kelas ditemukan", new
        {
            ac = picked[0].Leg.Ac,
            schedule = new { departure = new[] { Domestic(journey, "selectedIDdep", true) } },
        });
    }

    IResult Fare(JsonObject body, Accounts.Account account)
    {
        var dep = Pick(Json.Str(body, "selectedIDdep"));
        var ret = Pick(Json.Str(body, "selectedIDret"));
        if (dep == null || ret == null || dep.Count == 0) return Json.Reply(400, "Jadwal tidak ditemukan");
        long adt = Count(body, "adt"), chd = Count(body, "chd"), inf = Count(body, "inf");
        if (Short(dep.Concat(ret), adt + chd) is IResult shortReply) return shortReply;
        var (total, n, est) = Price(dep.Concat(ret), adt, chd, inf);
        var id = "FR" + (quotes.Count + 1);
        quotes[id] = new Quote(dep, ret, adt, chd, inf, total, n, est);
        object Legs(List<Picked> picked, string idKey) => new[]
        {
            new
            {
                ac = picked[0].Leg.Ac,
                Flights = picked.Select(p => new
                {
                    FlightNo = p.Leg.No, Transit = "0", STD = p.Leg.Org, STA = p.Leg.Des,
                    ETD = Time(p.Etd), ETA = Time(p.Etd.AddMinutes(p.Leg.Minutes)), Durasi = p.Leg.Minutes,
                }),
                Fares = picked.Select(p => new Dictionary<string, object>
                {
                    ["SubClass"] = p.Class.Sub, ["SeatAvb"] = Left(p), ["NTA"] = Rate(p.Class.Fare, nta), [idKey] = p.Id,
                }),
            },
        };
        return Json.Reply(200, "Harga ditemukan", new
        {
            acDep = Json.Str(body, "acDep"), acRet = Json.Str(body, "acRet"), org = Json.Str(body, "org"), des = Json.Str(body, "des"),
            flight = Json.Str(body, "flight"), tgl_dep = Json.Str(body, "tgl_dep"), tgl_ret = Json.Str(body, "tgl_ret"),
            adt, chd, inf, fare_id = id, TotalAmount = total, NTA = n, EstimationPrice = est,
            schedule = new { departure = Legs(dep, "selectedIDdep"), @return = ret.Count > 0 ? Legs(ret, "selectedIDret") : null },
        });
    }

    IResult Book(JsonObject body, Accounts.Account account, Accounts accounts, bool issued)
    {
        if (!quotes.TryGetValue(Json.Str(body, "fare_id") ?? "", out var q)) return Json.Reply(400, "Kode tarif tidak ditemukan");
        if (q.Used) return Json.Reply(400, "Kode tarif sudah dipakai");
        JsonArray passengers;
        try { passengers = JsonNode.Parse(Json.Str(body, "passengers") ?? "") as JsonArray; }
        catch (System.Text.Json.JsonException) { passengers = null; }
        if (passengers == null || passengers.Count != q.Adt + q.Chd + q.Inf) return Json.Reply(400, "Jumlah penumpang tidak sesuai");
        for (int i = 0; i < passengers.Count; i++)
            if (string.IsNullOrWhiteSpace(Json.Str(passengers[i].AsObject(), "first_name")))
                return Json.Reply(400, $"Nama penumpang {i + 1} harus diisi");
        if (new[] { "name", "phone", "email" }.Any(k => string.IsNullOrWhiteSpace(Json.Str(body, k))))
            return Json.Reply(400, "Nama, telepon dan email pemesan harus diisi");
        if (Short(q.Dep.Concat(q.Ret), q.Adt + q.Chd) is IResult shortReply) return shortReply;

        var id = Transactions.Count + 1;
        var pnr = new string(Enumerable.Range(0, 6).Select(_ => (char)('A' + RandomNumberGenerator.GetInt32(26))).ToArray());
        if (issued && accounts.AddBalance(account, -q.Real, $"FLIGHT|{id}|{pnr}") == null)
            return Json.Reply(400, "Saldo tidak mencukupi");
        q.Used = true;
        foreach (var p in q.Dep.Concat(q.Ret))
            Booked[p.Id] = Booked.GetValueOrDefault(p.Id) + q.Adt + q.Chd;

        var now = DateTime.Now;
        var status = issued ? "issued" : "booking";
        var userId = (long)account.User["id"];
        object Booking(List<Picked> picked, string direction) => new
        {
            itineraries = picked.Select(p => new
            {
                pnr, depart_return_id = direction, flight_number = p.Leg.No, @class = p.Class.Sub, std = p.Leg.Org, sta = p.Leg.Des,
                etd = Time(p.Etd), eta = Time(p.Etd.AddMinutes(p.Leg.Minutes)),
            }),
        };
        var transaction = JsonSerializer.SerializeToNode(new
        {
            id, user_id = userId, buyer_id = userId,
            total_fare = q.Total, created_at = Time(now), expired = Time(now.AddMinutes(timeLimit)), status,
            origin = q.Dep[0].Leg.Org, destination = q.Dep[^1].Leg.Des, airlines_code = q.Dep[0].Leg.Ac, pnr,
            commission = new { nrc = 0, fsb = 0, member = q.Total - q.Real },
            buyer = new { name = Json.Str(body, "name"), email = Json.Str(body, "email"), phone = Json.Str(body, "phone") },
            booking = q.Ret.Count > 0 ? new[] { Booking(q.Dep, "d"), Booking(q.Ret, "r") } : new[] { Booking(q.Dep, "d") },
        }).AsObject();
        transaction["passengers"] = passengers.DeepClone();
        Transactions.Add(transaction);
        return Json.Reply(200, issued ? "Tiket berhasil diterbitkan" : "Booking berhasil", new { transactions = transaction });
    }

    static bool Day(string text, out DateTime day) =>
        DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day);

    internal static string Time(DateTime t) => t.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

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
                flown.Add(Fly(leg, etd));
            }
            if (flown.All(f => f.Fares.Count > 0)) found.Add(flown);
        }
        return found;
    }

    /// <summary>The leg flown at etd, with its classes that have seats left.</summary>
    Flown Fly(Leg leg, DateTime etd) => new(leg, etd, etd.AddMinutes(leg.Minutes), classes[leg.Ac]
        .Select(c => (Class: c, Id: $"{leg.No}-{etd:yyyyMMdd}-{c.Sub}"))
        .Select(c => (c.Class, c.Id, Left: c.Class.Seats - Booked.GetValueOrDefault(c.Id)))
        .Where(c => c.Left > 0).ToList());

    object Domestic(List<Flown> journey, string idKey, bool allClasses = false) => new
    {
        Flights = journey.Select(f => new
        {
            FlightNo = f.Leg.No, Transit = "0", STD = f.Leg.Org, STA = f.Leg.Des,
            ETD = Time(f.Etd), ETA = Time(f.Eta), Durasi = f.Leg.Minutes.ToString(CultureInfo.InvariantCulture),
        }),
        Fares = journey.Select(f => f.Fares.Take(f.Leg.Ac == "GA" && !allClasses ? 1 : f.Fares.Count).Select(c => new Dictionary<string, object>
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
