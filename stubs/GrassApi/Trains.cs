// Stand-in for the TorvoNex app's REST backend: the train area.
//
// data/trains.json: {"stations": {<code>: {name, city}}, "trains": [{no, name, stops: [[<code>, "HH:mm"]...]
// (a later stop with an earlier time is the next day), classes: [{class, subclass, adt, chd, inf (prices),
// admin, wagons, rows, letters ("AB-CD": a seat letter a column, "-" the aisle), sold: ["1-2A" (wagon-seat)]}]}]}.
// Every train runs daily, stopping at its stops in order. A fare id is "<no>-<class>-<yyyyMMdd>-<org>-<des>".
// All routes but the receipt need "Authorization: Bearer <access token>", else 401 "Sesi anda telah kadaluarsa...".
//
// POST /rest/trains/get_schedule {org, des, trip "O"/"R", tgl_dep, tgl_ret (yyyy-MM-dd), adt, chd, inf}
//      -> TrainScheduleModel: schedule{departure: trains org->des on tgl_dep, return: des->org on tgl_ret
//         when trip is "R"}, each with its Fares: SeatAvb = free seats, TotalFare = adt x priceAdt +
//         chd x priceChd + inf x priceInf + admin, the id as selectedIDdep / selectedIDret.
//         Same stations, a date before today or a return before the departure -> 400.
// POST /rest/trains/get_seat {selectedIDdep, selectedIDret} -> TrainSeatModel: seat{departure, return} with a
//      seat_map a wagon (kode_wagon = class, no_wagon, jml_row, jml_col, avl: "1" free, "0" taken, "" aisle).
// POST /rest/trains/booking_issued {the query's keys, selectedIDdep/ret, per passenger n from 1: name_n,
//      type_n (adt/chd/inf), identity_number_n, phone_n, seat_n ("EKS-1-1A", departure, optional)}
//      -> TrainIssuedModel: details{id, ...}. A passenger without a name, a taken seat, too few seats or a
//         balance below the total -> 400 and nothing changes; else the total is debited ("TRAIN|<id>|<train>"),
//         the other passengers get the first free seats and the booking is kept (buyer: the agent).
// POST /rest/trains/reports {start_date, end_date} -> TrainReportModel: one row a leg of the agent's bookings
//      made in those days. POST /rest/trains/reports/detail {id} -> TrainReportDetailModel (unknown id: 404).
// GET  /trains/receipt/{id}?service_fee=<rupiah> -> the receipt as text (unknown id: HTTP 404).

using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Trains
{
    const string DateFmt = "yyyy-MM-dd HH:mm";
    static readonly CultureInfo Rupiah = new("id-ID");

    /// <summary>One class of one train from org to des, leaving on a day: what a fare id names.</summary>
    sealed record Fare(string Id, JsonObject Train, JsonObject Class, string Org, string Des, DateTime Etd, DateTime Eta)
    {
        public string No => (string)Train["no"];
        public string Code => (string)Class["class"];
        /// <summary>The train, class and day whose seats a booking takes.</summary>
        public string SeatsKey => string.Join("-", Id.Split('-').Take(3));
        public long Total(long adt, long chd, long inf) =>
            adt * (long)Class["adt"] + chd * (long)Class["chd"] + inf * (long)Class["inf"] + (long)Class["admin"];
    }

    sealed record Passenger(string Name, string Type, string IdentityNumber, string Phone);

    sealed class Leg
    {
        public Fare Fare;
        public long Paxpaid;
        public string Pnr;
        public List<string> Seats = new();   // "1-1A" a passenger
    }

    sealed class Booking
    {
        public long Id, Adt, Chd, Inf, Total;
        public Accounts.Account Account;
        public string Trip;
        public DateTime Created;
        public List<Leg> Legs = new();
        public List<Passenger> Passengers = new();
    }

    readonly JsonObject stations;
    readonly List<JsonObject> trains;
    readonly Accounts accounts;
    readonly object gate = new();
    readonly List<Booking> bookings = new();
    readonly Dictionary<string, HashSet<string>> booked = new();   // SeatsKey -> seats taken in this run

    Trains(JsonObject data, Accounts accounts)
    {
        stations = data["stations"].AsObject();
        trains = data["trains"].AsArray().Select(t => t.AsObject()).ToList();
        this.accounts = accounts;
    }

    public static void Map(WebApplication app, RouteGroupBuilder rest, Accounts accounts)
    {
        var t = new Trains(Json.Load("trains.json"), accounts);
        rest.MapPost("/trains/get_schedule", (HttpRequest req) => t.Handle(req, t.Schedule));
        rest.MapPost("/trains/get_seat", (HttpRequest req) => t.Handle(req, t.Seats));
        rest.MapPost("/trains/booking_issued", (HttpRequest req) => t.Handle(req, t.Issue));
        rest.MapPost("/trains/reports", (HttpRequest req) => t.Handle(req, t.Reports));
        rest.MapPost("/trains/reports/detail", (HttpRequest req) => t.Handle(req, t.Detail));
        app.MapGet("/trains/receipt/{id}", (long id, string service_fee) => t.Receipt(id, service_fee));
    }

    async Task<IResult> Handle(HttpRequest req, Func<JsonObject, Accounts.Account, IResult> route)
    {
        var body = await Json.ReadBody(req);
        var session = accounts.FindByAccess(Json.Bearer(req));
        if (session == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
        lock (gate) return route(body, session.Account);
    }

    static bool Date(JsonObject body, string key, out DateTime date) =>
        DateTime.TryParseExact(Json.Str(body, key), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);

    static long Count(JsonObject body, string key) => long.TryParse(Json.Str(body, key), out var n) ? n : 0;

    /// <summary>A stop's time from the train's start: its clock time plus a day for each midnight passed.</summary>
    static TimeSpan At(JsonArray stops, int index)
    {
        var days = 0;
        for (int i = 1; i <= index; i++)
            if (TimeSpan.Parse((string)stops[i][1]) < TimeSpan.Parse((string)stops[i - 1][1])) days++;
        return TimeSpan.Parse((string)stops[index][1]) + TimeSpan.FromDays(days);
    }

    /// <summary>The fares of a day from org to des, in the trains' order.</summary>
    IEnumerable<Fare> Fares(string org, string des, DateTime day)
    {
        foreach (var train in trains)
        {
            var stops = train["stops"].AsArray();
            var codes = stops.Select(s => (string)s[0]).ToList();
            int from = codes.IndexOf(org), to = codes.IndexOf(des);
            if (from < 0 || to <= from) continue;
            var etd = day.Date + At(stops, from) - TimeSpan.FromDays(At(stops, from).Days);
            var eta = etd + (At(stops, to) - At(stops, from));
            foreach (var cls in train["classes"].AsArray().Select(c => c.AsObject()))
                yield return new Fare($"{(string)train["no"]}-{(string)cls["class"]}-{day:yyyyMMdd}-{org}-{des}", train, cls, org, des, etd, eta);
        }
    }

    Fare FindFare(string id)
    {
        var parts = (id ?? "").Split('-');
        if (parts.Length != 5 || !DateTime.TryParseExact(parts[2], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
            return null;
        return Fares(parts[3], parts[4], day).FirstOrDefault(f => f.Id == id);
    }

    /// <summary>Every seat of the fare's class as "wagon-rowLetter", in wagon, row and letter order.</summary>
    static List<string> AllSeats(Fare fare)
    {
        var letters = ((string)fare.Class["letters"]).Replace("-", "");
        return (from w in Enumerable.Range(1, (int)fare.Class["wagons"])
                from r in Enumerable.Range(1, (int)fare.Class["rows"])
                from l in letters
                select $"{w}-{r}{l}").ToList();
    }

    HashSet<string> Taken(Fare fare)
    {
        var taken = fare.Class["sold"].AsArray().Select(s => (string)s).ToHashSet();
        if (booked.TryGetValue(fare.SeatsKey, out var mine)) taken.UnionWith(mine);
        return taken;
    }

    List<string> Free(Fare fare)
    {
        var taken = Taken(fare);
        return AllSeats(fare).Where(s => !taken.Contains(s)).ToList();
    }

    object Station(string code) => new { code, name = (string)stations[code]?["name"], city = (string)stations[code]?["city"] };

    object Train(Fare first, IEnumerable<Fare> fares, string idKey, long adt, long chd, long inf) => new
    {
        TrainNo = first.No,
        TrainName = (string)first.Train["name"],
        STD = (string)stations[first.Org]?["name"],
        STA = (string)stations[first.Des]?["name"],
        ETD = first.Etd.ToString(DateFmt),
        ETA = first.Eta.ToString(DateFmt),
        Fares = fares.Select(f => new Dictionary<string, object>
        {
            ["Class"] = f.Code,
            ["SubClass"] = (string)f.Class["subclass"],
            ["SeatAvb"] = Free(f).Count,
            ["TotalFare"] = f.Total(adt, chd, inf),
            ["priceAdt"] = (long)f.Class["adt"],
            ["priceChd"] = (long)f.Class["chd"],
            ["priceInf"] = (long)f.Class["inf"],
            ["admin"] = (long)f.Class["admin"],
            [idKey] = f.Id,
        }).ToList(),
    };

    List<object> Schedule(string org, string des, DateTime day, string idKey, long adt, long chd, long inf) =>
        Fares(org, des, day).GroupBy(f => f.No).Select(g => Train(g.First(), g, idKey, adt, chd, inf)).ToList();

    IResult Schedule(JsonObject body, Accounts.Account account)
    {
        string org = Json.Str(body, "org"), des = Json.Str(body, "des");
        long adt = Count(body, "adt"), chd = Count(body, "chd"), inf = Count(body, "inf");
        if (org == des) return Json.Reply(400, "Stasiun asal dan tujuan tidak boleh sama");
        if (!Date(body, "tgl_dep", out var dep) || dep < DateTime.Today)
            return Json.Reply(400, "Tanggal berangkat tidak boleh sebelum hari ini");
        List<object> back = null;
        if (Json.Str(body, "trip") == "R")
        {
            if (!Date(body, "tgl_ret", out var ret) || ret < dep)
                return Json.Reply(400, "Tanggal pulang tidak boleh sebelum tanggal berangkat");
            back = Schedule(des, org, ret, "selectedIDret", adt, chd, inf);
        }
        var schedule = new Dictionary<string, object>
        {
            ["departure"] = Schedule(org, des, dep, "selectedIDdep", adt, chd, inf),
            ["return"] = back,
        };
        return Json.Reply(200, "Jadwal kereta", new { schedule });
    }

    object SeatMap(Fare fare)
    {
        var taken = Taken(fare);
        var letters = (string)fare.Class["letters"];
        return new
        {
            TrainNo = fare.No,
            SubClass = (string)fare.Class["subclass"],
            seat_map = Enumerable.Range(1, (int)fare.Class["wagons"]).Select(w => new
            {
                kode_wagon = fare.Code,
                no_wagon = w,
                jml_row = (int)fare.Class["rows"],
                jml_col = letters.Length,
                avl = Enumerable.Range(1, (int)fare.Class["rows"]).Select(r =>
                    letters.Select(l => l == '-' ? "" : taken.Contains($"{w}-{r}{l}") ? "0" : "1").ToList()).ToList(),
            }).ToList(),
        };
    }

    IResult Seats(JsonObject body, Accounts.Account account)
    {
        var dep = FindFare(Json.Str(body, "selectedIDdep"));
        var ret = Json.Str(body, "selectedIDret") is string retId ? FindFare(retId) : null;
        if (dep == null) return Json.Reply(400, "Jadwal tidak ditemukan");
        var seat = new Dictionary<string, object> { ["departure"] = SeatMap(dep), ["return"] = ret == null ? null : SeatMap(ret) };
        return Json.Reply(200, "Denah kursi", new { seat });
    }

    IResult Issue(JsonObject body, Accounts.Account account)
    {
        var trip = Json.Str(body, "trip") == "R" ? "R" : "O";
        var fares = new List<Fare> { FindFare(Json.Str(body, "selectedIDdep")) };
        if (trip == "R") fares.Add(FindFare(Json.Str(body, "selectedIDret")));
        if (fares.Contains(null)) return Json.Reply(400, "Jadwal tidak ditemukan");
        long adt = Count(body, "adt"), chd = Count(body, "chd"), inf = Count(body, "inf");
        var pax = adt + chd + inf;

        var booking = new Booking { Id = bookings.Count + 1, Account = account, Trip = trip, Adt = adt, Chd = chd, Inf = inf, Created = DateTime.Now };
        for (int n = 1; n <= pax; n++)
        {
            var name = Json.Str(body, "name_" + n);
            if (string.IsNullOrWhiteSpace(name)) return Json.Reply(400, $"Nama penumpang {n} harus diisi");
            booking.Passengers.Add(new Passenger(name, Json.Str(body, "type_" + n), Json.Str(body, "identity_number_" + n), Json.Str(body, "phone_" + n)));
        }

        foreach (var fare in fares)
        {
            var free = Free(fare);
            if (free.Count < pax) return Json.Reply(400, $"Kursi {(string)fare.Train["name"]} tidak mencukupi");
            var leg = new Leg { Fare = fare, Paxpaid = fare.Total(adt, chd, inf), Pnr = Convert.ToHexString(RandomNumberGenerator.GetBytes(3)) };
            // The departure's chosen seats ("EKS-1-1A") first; the other passengers get the first free seats.
            for (int n = 1; n <= pax; n++)
            {
                var chosen = fare == fares[0] ? Json.Str(body, "seat_" + n) : null;
                if (string.IsNullOrEmpty(chosen)) { leg.Seats.Add(null); continue; }
                var seat = chosen.StartsWith(fare.Code + "-") ? chosen.Substring(fare.Code.Length + 1) : null;
                if (seat == null || !free.Remove(seat)) return Json.Reply(400, $"Kursi {chosen} sudah terisi");
                leg.Seats.Add(seat);
            }
            for (int i = 0; i < leg.Seats.Count; i++)
            {
                if (leg.Seats[i] != null) continue;
                leg.Seats[i] = free[0];
                free.RemoveAt(0);
            }
            booking.Legs.Add(leg);
        }

        booking.Total = booking.Legs.Sum(l => l.Paxpaid);
        if (accounts.AddBalance(account, -booking.Total, $"TRAIN|{booking.Id}|{(string)fares[0].Train["name"]}") == null)
            return Json.Reply(400, "Saldo tidak mencukupi");
        foreach (var leg in booking.Legs)
        {
            if (!booked.TryGetValue(leg.Fare.SeatsKey, out var seats)) booked[leg.Fare.SeatsKey] = seats = new HashSet<string>();
            seats.UnionWith(leg.Seats);
        }
        bookings.Add(booking);
        return Json.Reply(200, "Tiket berhasil diterbitkan", new
        {
            id = booking.Id.ToString(),
            user_id = (long)account.User["id"],
            trip_type_id = trip,
            adt, chd, inf,
            total_fare = booking.Total,
            buyer_id = (long)account.User["id"],
            created_at = booking.Created.ToString(DateFmt),
            updated_at = booking.Created.ToString(DateFmt),
        });
    }

    object LegJson(Booking b, Leg l) => new
    {
        created_at = b.Created.ToString(DateFmt),
        updated_at = b.Created.ToString(DateFmt),
        train_transaction_id = b.Id,
        depart_return_id = l == b.Legs[0] ? "D" : "R",
        origin = l.Fare.Org,
        destination = l.Fare.Des,
        train_name = (string)l.Fare.Train["name"],
        train_number = l.Fare.No,
        @class = l.Fare.Code,
        subclass = (string)l.Fare.Class["subclass"],
        etd = l.Fare.Etd.ToString(DateFmt),
        eta = l.Fare.Eta.ToString(DateFmt),
        paxpaid = l.Paxpaid,
        admin = (long)l.Fare.Class["admin"],
        status = "issued",
        pnr = l.Pnr,
        origin_detail = Station(l.Fare.Org),
        destination_detail = Station(l.Fare.Des),
        adult = b.Adt,
        child = b.Chd,
        infant = b.Inf,
    };

    IResult Reports(JsonObject body, Accounts.Account account)
    {
        if (!Date(body, "start_date", out var from) || !Date(body, "end_date", out var to))
            return Json.Reply(400, "Tanggal tidak valid");
        var rows = bookings.Where(b => b.Account == account && b.Created.Date >= from && b.Created.Date <= to)
            .SelectMany(b => b.Legs.Select(l => LegJson(b, l))).ToList();
        return Json.Reply(200, $"{rows.Count} transaksi", rows);
    }

    static object Seat(Leg leg, int passenger)
    {
        var parts = leg.Seats[passenger].Split('-');
        return new { wagon_code = leg.Fare.Code, wagon_number = parts[0], seat = parts[1] };
    }

    IResult Detail(JsonObject body, Accounts.Account account)
    {
        var b = bookings.FirstOrDefault(x => x.Account == account && x.Id.ToString() == Json.Str(body, "id"));
        if (b == null) return Json.Reply(404, "Transaksi tidak ditemukan");
        var transactions = new
        {
            id = b.Id,
            created_at = b.Created.ToString(DateFmt),
            updated_at = b.Created.ToString(DateFmt),
            user_id = (long)account.User["id"],
            buyer_id = (long)account.User["id"],
            trip_type_id = b.Trip,
            adt = b.Adt,
            chd = b.Chd,
            inf = b.Inf,
            total_fare = b.Total,
            bookings = b.Legs.Select(l => LegJson(b, l)).ToList(),
            passengers = b.Passengers.Select((p, i) => new
            {
                id = i + 1,
                train_transaction_id = b.Id,
                name = p.Name,
                type = p.Type,
                identity_number = p.IdentityNumber,
                phone = p.Phone,
                seat = new Dictionary<string, object> { ["departure"] = Seat(b.Legs[0], i), ["return"] = b.Legs.Count > 1 ? Seat(b.Legs[1], i) : null },
            }).ToList(),
            buyer = new { name = (string)account.User["name"], email = (string)account.User["email"], phone = (string)account.User["phone"] },
        };
        return Json.Reply(200, "Detail transaksi", new { transactions });
    }

    IResult Receipt(long id, string serviceFee)
    {
        Booking b;
        lock (gate) b = bookings.FirstOrDefault(x => x.Id == id);
        if (b == null) return Results.Text("Transaksi tidak ditemukan", statusCode: 404);
        long.TryParse(serviceFee, out var fee);
        var lines = new List<string> { "TIKET KERETA API", $"No. Transaksi: {b.Id}", $"Pemesan: {(string)b.Account.User["name"]}" };
        foreach (var l in b.Legs)
        {
            lines.Add($"{(string)l.Fare.Train["name"]} ({l.Fare.No}) {l.Fare.Code} {l.Fare.Org} -> {l.Fare.Des} {l.Fare.Etd.ToString(DateFmt)}  PNR {l.Pnr}");
            lines.AddRange(b.Passengers.Select((p, i) => $"  {p.Name} ({p.Type}) Kursi {l.Fare.Code}-{l.Seats[i]}"));
        }
        lines.Add($"Harga tiket: Rp {b.Total.ToString("N0", Rupiah)}");
        lines.Add($"Biaya layanan: Rp {fee.ToString("N0", Rupiah)}");
        lines.Add($"Total: Rp {(b.Total + fee).ToString("N0", Rupiah)}");
        return Results.Text(string.Join("\n", lines) + "\n");
    }
}
