// Stand-in for the TorvoNex app's REST backend: the hotel area.
//
// data/hotels.json: {"cities": [{id, city}], "shares": {pusat, nrc, fsb, member, share, upline} (percent
// of a booking's nra), "hotels": [{id, city (a city id), name, address, star, email, image, facilities[],
// policy[], promo, rooms: [{id, characteristic, bed ("Single"/"Double"), board, price, nta, estimation}]}]}.
// Prices are whole rupiah a night; a room's real price is its estimation when that is above 1 and below
// the price (as the app's RealPrice).
// GET  /rest/hotels/cities -> [{id, city}], no envelope and no session.
// The others need "Authorization: Bearer <access token>" (else 401 "Sesi anda telah kadaluarsa, ...").
// POST /rest/hotels/search_hotel, /search_hotel_keyword, /search_hotel_sort  HotelSearchQuery
//      {des, checkin, checkout, adt, chd, room, room_type?, keyword?, sort_by? (hotelname|startprice|rating),
//      type? (ASC|DESC)} -> HotelSearchModel: the hotels of des having a room_type room (any when empty)
//      whose name contains keyword, each priced by its cheapest such room, sorted when asked; 5 a page,
//      next = the selectedID of the last one shown, "0" at the end. Each call keeps its list under
//      run-unique selectedIDs. Unreadable dates or check-out not after check-in -> 400.
// POST /rest/hotels/search_hotel_next {next, ...} -> the page after next in its list; unknown -> 404.
// POST /rest/hotels/detail {selectedID, checkin, checkout, des, room, adt, chd} -> HotelDetailModel echoing
//      the body, with the hotel's data, facilities, rooms (selectedIDroom = the room id), policy, images.
// POST /rest/hotels/booking_issued {selected_id, checkin, checkout, adt, chd, room, title, name,
//      phone_number, bed_1..bed_<room>} -> HotelBookingModel; total_fare = sum of the rooms' real prices x
//      nights, nta alike, nra = total - nta; paid from the deposit (400 "Saldo tidak mencukupi"), kept
//      "issued" with a voucher. A bed that is not a room of the hotel, or no name/phone -> 400.
// POST /rest/hotels/reports {start_date, end_date} -> HotelReportModel: the user's bookings made in those
//      days, newest first.
// POST /rest/hotels/reports/detail {id} -> HotelTransDetailModel (commission = nra split by the shares);
//      another user's or unknown id -> 404.
// GET  /hotels/receipt/{id}?service_fee=  (site root, no session) -> the voucher as text, its total being
//      total_fare + the fee; unknown id -> HTTP 404.

using System.Globalization;
using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Hotels
{
    const string Expired = "Sesi anda telah kadaluarsa, silakan login kembali";
    const int PageSize = 5;

    /// <summary>A hotel in a search's list, with its cheapest matching room.</summary>
    sealed class Found
    {
        public string Id;
        public List<Found> List;
        public int Index;
        public JsonObject Hotel, Room;
    }

    sealed class Booking
    {
        public long Id, Adt, Chd, Rooms, Total, Nta;
        public Accounts.Account Account;
        public JsonObject Hotel;
        public List<JsonObject> Beds;
        public DateTime Checkin, Checkout, At;
        public string Title, Name, Phone;
    }

    readonly object gate = new();
    readonly JsonObject data;
    readonly Accounts accounts;
    readonly Dictionary<string, Found> found = new();
    readonly List<Booking> bookings = new();
    long lastFoundId = 1000000, lastBookingId = 5000;

    public Hotels(JsonObject data, Accounts accounts)
    {
        this.data = data;
        this.accounts = accounts;
    }

    IEnumerable<JsonObject> AllHotels => data["hotels"].AsArray().Select(h => h.AsObject());
    static IEnumerable<JsonObject> RoomsOf(JsonObject hotel) => hotel["rooms"].AsArray().Select(r => r.AsObject());

    static long Real(JsonObject room)
    {
        long price = (long)room["price"], estimation = (long)room["estimation"];
        return estimation > 1 && estimation < price ? estimation : price;
    }

    static string Day(DateTime d) => d.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
    internal static string Idr(long n) => "IDR " + n.ToString("N0", CultureInfo.GetCultureInfo("id-ID"));

    static bool Date(JsonObject body, string key, out DateTime date)
    {
        var ok = DateTime.TryParse(Json.Str(body, key), CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        date = date.Date;
        return ok;
    }

    static bool Stay(JsonObject body, out DateTime checkin, out DateTime checkout) =>
        Date(body, "checkin", out checkin) & Date(body, "checkout", out checkout) && checkout > checkin;

    public void Map(IEndpointRouteBuilder site, RouteGroupBuilder rest)
    {
        rest.MapGet("/hotels/cities", () => Results.Json(data["cities"]));
        rest.MapPost("/hotels/search_hotel", (HttpRequest req) => Session(req, Search));
        rest.MapPost("/hotels/search_hotel_keyword", (HttpRequest req) => Session(req, Search));
        rest.MapPost("/hotels/search_hotel_sort", (HttpRequest req) => Session(req, Search));
        rest.MapPost("/hotels/search_hotel_next", (HttpRequest req) => Session(req, Next));
        rest.MapPost("/hotels/detail", (HttpRequest req) => Session(req, Detail));
        rest.MapPost("/hotels/booking_issued", (HttpRequest req) => Session(req, Book));
        rest.MapPost("/hotels/reports", (HttpRequest req) => Session(req, Reports));
        rest.MapPost("/hotels/reports/detail", (HttpRequest req) => Session(req, ReportDetail));
        site.MapGet("/hotels/receipt/{id}", (string id, HttpRequest req) => Receipt(id, req.Query["service_fee"]));
    }

    async Task<IResult> Session(HttpRequest req, Func<JsonObject, Accounts.Account, IResult> handle)
    {
        var body = await Json.ReadBody(req);
        var session = accounts.FindByAccess(Json.Bearer(req));
        if (session == null) return Json.Reply(401, Expired);
        lock (gate) return handle(body, session.Account);
    }

    IResult Search(JsonObject body, Accounts.Account account)
    {
        if (!Stay(body, out _, out _)) return Json.Reply(400, "Tanggal check-in atau check-out tidak valid");
        string des = Json.Str(body, "des"), type = Json.Str(body, "room_type"), keyword = Json.Str(body, "keyword");
        var items = new List<(JsonObject Hotel, JsonObject Room)>();
        foreach (var hotel in AllHotels.Where(h => (string)h["city"] == des
                     && (string.IsNullOrEmpty(keyword) || ((string)h["name"]).Contains(keyword, StringComparison.OrdinalIgnoreCase))))
        {
            var room = RoomsOf(hotel).Where(r => string.IsNullOrEmpty(type) || string.Equals((string)r["bed"], type, StringComparison.OrdinalIgnoreCase))
                .OrderBy(Real).FirstOrDefault();
            if (room != null) items.Add((hotel, room));
        }
        Func<(JsonObject Hotel, JsonObject Room), object> key = Json.Str(body, "sort_by") switch
        {
            "hotelname" => x => (string)x.Hotel["name"],
            "startprice" => x => Real(x.Room),
            "rating" => x => (long)x.Hotel["star"],
            _ => null,
        };
        if (key != null)
            items = (string.Equals(Json.Str(body, "type"), "DESC", StringComparison.OrdinalIgnoreCase)
                ? items.OrderByDescending(key) : items.OrderBy(key)).ToList();
        var list = new List<Found>();
        foreach (var (hotel, room) in items)
        {
            var f = new Found { Id = (++lastFoundId).ToString(), List = list, Index = list.Count, Hotel = hotel, Room = room };
            list.Add(f);
            found[f.Id] = f;
        }
        return Page(body, list, 0);
    }

    IResult Next(JsonObject body, Accounts.Account account)
    {
        var next = Json.Str(body, "next");
        if (next == null || !found.TryGetValue(next, out var f))
            return Json.Reply(404, "Hasil pencarian tidak ditemukan, silakan cari ulang");
        return Page(body, f.List, f.Index + 1);
    }

    static IResult Page(JsonObject body, List<Found> list, int start)
    {
        var shown = list.Skip(start).Take(PageSize).ToList();
        return Json.Reply(200, "Berhasil mencari hotel", new
        {
            des = Json.Str(body, "des"),
            checkin = Json.Str(body, "checkin"),
            checkout = Json.Str(body, "checkout"),
            room = Json.Str(body, "room"),
            adt = Json.Str(body, "adt"),
            chd = Json.Str(body, "chd"),
            jml = list.Count,
            next = start + shown.Count < list.Count ? shown[^1].Id : "0",
            hotels = shown.Select(f => new
            {
                name = (string)f.Hotel["name"],
                address = (string)f.Hotel["address"],
                star = (long)f.Hotel["star"],
                kurs = "IDR",
                price = (long)f.Room["price"],
                nta = (long)f.Room["nta"],
                image = (string)f.Hotel["image"],
                selectedID = f.Id,
                EstimationPrice = (long)f.Room["estimation"],
            }),
        });
    }

    IResult Detail(JsonObject body, Accounts.Account account)
    {
        var id = Json.Str(body, "selectedID");
        if (id == null || !found.TryGetValue(id, out var f)) return Json.Reply(404, "Hotel tidak ditemukan");
        var hotel = f.Hotel;
        return Json.Reply(200, "Berhasil mendapatkan detail hotel", new
        {
            selectedID = id,
            checkin = Json.Str(body, "checkin"),
            checkout = Json.Str(body, "checkout"),
            des = Json.Str(body, "des"),
            room = Json.Str(body, "room"),
            adt = Json.Str(body, "adt"),
            chd = Json.Str(body, "chd"),
            details = new
            {
                data = new
                {
                    name = (string)hotel["name"],
                    rating = hotel["star"].ToJsonString(),
                    rooms = hotel["rooms"].AsArray().Count.ToString(),
                    address = (string)hotel["address"],
                    email = (string)hotel["email"],
                },
                fasilitas = hotel["facilities"],
                rooms = RoomsOf(hotel).Select(r => new
                {
                    characteristic = (string)r["characteristic"],
                    bed = (string)r["bed"],
                    board = (string)r["board"],
                    price = (long)r["price"],
                    nta = (long)r["nta"],
                    selectedIDroom = (string)r["id"],
                    EstimationPrice = (long)r["estimation"],
                }),
                policy = hotel["policy"],
                images = new[] { "http://" + (string)hotel["image"] },
                promo = (string)hotel["promo"],
            },
        });
    }

    IResult Book(JsonObject body, Accounts.Account account)
    {
        var id = Json.Str(body, "selected_id");
        if (id == null || !found.TryGetValue(id, out var f)) return Json.Reply(404, "Hotel tidak ditemukan");
        if (!Stay(body, out var checkin, out var checkout)) return Json.Reply(400, "Tanggal check-in atau check-out tidak valid");
        if (!long.TryParse(Json.Str(body, "room"), out var rooms) || rooms < 1) return Json.Reply(400, "Jumlah kamar tidak valid");
        var beds = new List<JsonObject>();
        for (var n = 1; n <= rooms; n++)
        {
            var bed = RoomsOf(f.Hotel).FirstOrDefault(r => (string)r["id"] == Json.Str(body, "bed_" + n));
            if (bed == null) return Json.Reply(400, $"Kamar {n} belum dipilih");
            beds.Add(bed);
        }
        string name = Json.Str(body, "name"), phone = Json.Str(body, "phone_number");
        if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(phone))
            return Json.Reply(400, "Nama dan nomor telepon tamu wajib diisi");
        var nights = (checkout - checkin).Days;
        var b = new Booking
        {
            Id = lastBookingId + 1, Account = account, Hotel = f.Hotel, Beds = beds, Checkin = checkin, Checkout = checkout,
            At = DateTime.Now, Rooms = rooms, Title = Json.Str(body, "title"), Name = name, Phone = phone,
            Adt = long.TryParse(Json.Str(body, "adt"), out var adt) ? adt : 1,
            Chd = long.TryParse(Json.Str(body, "chd"), out var chd) ? chd : 0,
            Total = beds.Sum(Real) * nights,
            Nta = beds.Sum(r => (long)r["nta"]) * nights,
        };
        if (accounts.AddBalance(account, -b.Total, $"HOTEL|{b.Id}|{f.Hotel["name"]}") == null)
            return Json.Reply(400, "Saldo tidak mencukupi");
        lastBookingId = b.Id;
        bookings.Add(b);
        return Json.Reply(200, "Hotel berhasil dipesan", new
        {
            id = b.Id.ToString(),
            user_id = (long)account.User["id"],
            hotel_id = (long)f.Hotel["id"],
            checkin = Day(b.Checkin),
            checkout = Day(b.Checkout),
            adt = b.Adt,
            chd = b.Chd,
            inf = 0,
            room = b.Rooms,
            total_fare = b.Total,
            pr = 0,
            updated_at = Day(b.At),
            created_at = Day(b.At),
            status = "issued",
            nta = b.Nta,
            nra = b.Total - b.Nta,
            hotel = new
            {
                id = (long)f.Hotel["id"],
                hotel_city_id = (string)f.Hotel["city"],
                name = (string)f.Hotel["name"],
                rating = (long)f.Hotel["star"],
                address = (string)f.Hotel["address"],
                email = (string)f.Hotel["email"],
                url_image = "http://" + (string)f.Hotel["image"],
            },
        });
    }

    static Dictionary<string, object> Summary(Booking b) => new()
    {
        ["id"] = b.Id,
        ["created_at"] = Day(b.At),
        ["updated_at"] = Day(b.At),
        ["user_id"] = (long)b.Account.User["id"],
        ["hotel_id"] = (long)b.Hotel["id"],
        ["checkin"] = Day(b.Checkin),
        ["checkout"] = Day(b.Checkout),
        ["adt"] = b.Adt,
        ["chd"] = b.Chd,
        ["inf"] = 0,
        ["room"] = b.Rooms,
        ["total_fare"] = b.Total,
        ["nta"] = b.Nta,
        ["nra"] = b.Total - b.Nta,
        ["pr"] = 0,
        ["status"] = "issued",
        ["hotel_name"] = (string)b.Hotel["name"],
    };

    IResult Reports(JsonObject body, Accounts.Account account)
    {
        if (!Date(body, "start_date", out var start) | !Date(body, "end_date", out var end))
            return Json.Reply(400, "Tanggal laporan tidak valid");
        var mine = bookings.Where(b => b.Account == account && b.At.Date >= start && b.At.Date <= end)
            .OrderByDescending(b => b.Id).Select(Summary).ToList();
        return Json.Reply(200, $"{mine.Count} transaksi hotel", mine);
    }

    IResult ReportDetail(JsonObject body, Accounts.Account account)
    {
        var b = bookings.FirstOrDefault(x => x.Account == account && x.Id.ToString() == Json.Str(body, "id"));
        if (b == null) return Json.Reply(404, "Transaksi tidak ditemukan");
        var t = Summary(b);
        var nra = b.Total - b.Nta;
        long Part(string key) => nra * (long)data["shares"][key] / 100;
        t["commission"] = new
        {
            nra, pusat = Part("pusat"), nrc = Part("nrc"), np = "0", fsb = Part("fsb"),
            member = Part("member"), share = Part("share"), upline = Part("upline"),
        };
        t["hotel_rooms"] = b.Beds.Select(r => new { name = (string)r["characteristic"], bed = (string)r["bed"], board = (string)r["board"] });
        t["hotel_guest"] = new { name = b.Name, phone = b.Phone };
        t["voucher"] = Voucher(b);
        return Json.Reply(200, "Berhasil mendapatkan detail report", new { transactions = t });
    }

    static object Voucher(Booking b) =>
        new { voucher = $"VB{b.Id}" };

    IResult Receipt(string id, string fee)
    {
        Booking b;
        lock (gate) b = bookings.FirstOrDefault(x => x.Id.ToString() == id);
        if (b == null) return Results.Text("Transaksi tidak ditemukan", statusCode: 404);
        long.TryParse(fee, out var serviceFee);
        var lines = new List<string>
        {
            $"VOUCHER HOTEL VB{b.Id}",
            $"No. Transaksi: HTL{b.At:yyMMdd}{b.Id}",
            $"Hotel: {b.Hotel["name"]}, {b.Hotel["address"]}",
            $"Tamu: {b.Title} {b.Name} ({b.Phone})",
            $"Check-in: {b.Checkin:yyyy-MM-dd}, check-out: {b.Checkout:yyyy-MM-dd} ({(b.Checkout - b.Checkin).Days} malam)",
        };
        lines.AddRange(b.Beds.Select((r, n) => $"Kamar {n + 1}: {r["characteristic"]} - {r["bed"]} - {r["board"]}"));
        lines.Add("Harga: " + Idr(b.Total));
        lines.Add("Biaya layanan: " + Idr(serviceFee));
        lines.Add("Total: " + Idr(b.Total + serviceFee));
        return Results.Text(string.Join("\n", lines) + "\n");
    }
}
