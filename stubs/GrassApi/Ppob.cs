// Stand-in for the TorvoNex app's REST backend: bill and voucher payments (PPOB) and phone credit (pulsa).
//
// data/ppob.json: services {id, name, code, status, admin, commission}; products {id, service_id, name,
// code[, nominal]} (a game's nominals also carry product_id, the game); customers {service_id, number,
// name[, tarif, periode, bill]}. data/pulsa.json: operators {id, name, code, prefixes}; nominals {id,
// operator_id, name, code, price, commission}.
// Every route is POST with "Authorization: Bearer <access token of a login>" (else 401 "Sesi anda telah
// kadaluarsa, silakan login kembali"):
//   /ppob/services                                   -> PPOBModel: the services
//   /ppob/services/products {service_id[, product_id]} -> PPOBModel: the service's products, or the game's nominals
//   /ppob/inquery {service_id, product_id, number}   -> PPOBInquiryModel: nominal = the customer's bill or the
//        product's face value, price = nominal + the service's admin; 400 unknown product or customer number
//   /ppob/transaction {selected_id, password, ...}   -> PPOBTransactionModel (PLN prepaid: with a token)
//   /pulsa/operators, /pulsa/nominal {operator_id}   -> PulsaOperatorModel, PulsaNominalModel
//   /pulsa/inquery {nominal_id, number}              -> PulsaInquiryModel; 400 when the number is not the operator's
//   /pulsa/transaction {selected_id, password, ...}  -> PulsaBuyModel
//   /ppob/reports, /pulsa/reports {start_date, end_date} -> PulsaReportModel: the user's purchases created then
// A transaction pays an unpaid inquiry of the user (selected_id) at the price remembered for it: 400 for a
// wrong password, an unknown or paid inquiry, or a balance below the price ("Saldo tidak mencukupi"); the
// charge is booked as "PPOB|<transaction id>|<product> <number>". Inquiries and purchases live for one run.

using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Ppob
{
    sealed class Inquiry
    {
        public long Id, Nominal, Admin, Commission, Price;
        public long? PaidId;
        public DateTime PaidAt;
        public bool Pulsa;
        public Accounts.Account Account;
        public JsonObject Service, Product, Customer;
        public string Number;
    }

    readonly Accounts accounts;
    readonly List<JsonObject> services, products, customers, operators, nominals;
    readonly List<Inquiry> inquiries = new();
    readonly object gate = new();
    long paid;

    public Ppob(Accounts accounts, JsonObject ppob, JsonObject pulsa)
    {
        this.accounts = accounts;
        List<JsonObject> Of(JsonObject data, string key) => data[key].AsArray().Select(n => n.AsObject()).ToList();
        services = Of(ppob, "services");
        products = Of(ppob, "products");
        customers = Of(ppob, "customers");
        operators = Of(pulsa, "operators");
        nominals = Of(pulsa, "nominals");
    }

    static string Str(JsonObject o, string key) => o == null ? null : Json.Str(o, key);

    static string Date(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    public void Map(RouteGroupBuilder rest)
    {
        Post(rest, "/ppob/services", (a, b) => Json.Reply(200, "Berhasil mendapatkan service", services));
        Post(rest, "/ppob/services/products", (a, b) => Json.Reply(200, "Berhasil mendapatkan produk",
            Json.Str(b, "product_id") is string game
                ? products.Where(p => Str(p, "product_id") == game).ToList()
                : products.Where(p => Str(p, "service_id") == Json.Str(b, "service_id") && p["product_id"] == null).ToList()));
        Post(rest, "/ppob/inquery", PpobInquiry);
        Post(rest, "/ppob/transaction", (a, b) => Pay(a, b, false, i => new
        {
            transaction = Row(i),
            detail_transaction = new
            {
                id = i.PaidId, ppob_transaction_id = i.PaidId, customer_name = Str(i.Customer, "name"),
                nominal = i.Nominal, admin = i.Admin, reff = $"TNX{i.PaidId:D8}",
                token = Str(i.Service, "code") == "PRA" ? Token(i) : null,
                created_at = Date(i.PaidAt), updated_at = Date(i.PaidAt),
            },
        }));
        Post(rest, "/ppob/reports", (a, b) => Report(a, b, false));
        Post(rest, "/pulsa/operators", (a, b) => Json.Reply(200, "Berhasil mendapatkan operator", new { operators }));
        Post(rest, "/pulsa/nominal", (a, b) => Json.Reply(200, "Berhasil mendapatkan nominal",
            new { nominal = nominals.Where(n => Str(n, "operator_id") == Json.Str(b, "operator_id")).ToList() }));
        Post(rest, "/pulsa/inquery", PulsaInquiry);
        Post(rest, "/pulsa/transaction", (a, b) => Pay(a, b, true, i => new { transaction = Row(i) }));
        Post(rest, "/pulsa/reports", (a, b) => Report(a, b, true));
    }

    /// <summary>A POST route for a login's session: the handler gets its account and the body.</summary>
    void Post(RouteGroupBuilder rest, string path, Func<Accounts.Account, JsonObject, IResult> handler) =>
        rest.MapPost(path, async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            var session = accounts.FindByAccess(Json.Bearer(req));
            if (session == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
            return handler(session.Account, body);
        });

    Inquiry Remember(Inquiry i)
    {
        lock (gate)
        {
            i.Id = inquiries.Count + 1;
            inquiries.Add(i);
        }
        return i;
    }

    IResult PpobInquiry(Accounts.Account account, JsonObject body)
    {
        var sid = Json.Str(body, "service_id");
        var number = Json.Str(body, "number")?.Trim();
        var product = products.FirstOrDefault(p => Str(p, "id") == Json.Str(body, "product_id") && Str(p, "service_id") == sid);
        if (product == null) return Json.Reply(400, "Produk tidak ditemukan");
        var customer = customers.FirstOrDefault(c => Str(c, "service_id") == sid && Str(c, "number") == number);
        if (customer == null) return Json.Reply(400, "Nomor pelanggan tidak ditemukan");
        var service = services.First(s => Str(s, "id") == sid);
        long nominal = (long?)customer["bill"] ?? (long?)product["nominal"] ?? 0, admin = (long)service["admin"];
        var i = Remember(new Inquiry
        {
            Account = account, Service = service, Product = product, Customer = customer, Number = number,
            Nominal = nominal, Admin = admin, Commission = (long)service["commission"], Price = nominal + admin,
        });
        return Json.Reply(200, "Berhasil inquery", new
        {
            inquery = new
            {
                error_code = "000", error_msg = "", noid = number, nama = Str(customer, "name"), bill_qty = "1",
                periode = Str(customer, "periode"), nominal = nominal.ToString(), admin = admin.ToString(),
                price = i.Price.ToString(), commission = i.Commission, selectedID = i.Id,
            },
            tarif = Str(customer, "tarif"),
            product = Str(product, "name"),
            inquiry_id = i.Id.ToString(),
        });
    }

    IResult PulsaInquiry(Accounts.Account account, JsonObject body)
    {
        var number = Json.Str(body, "number")?.Trim() ?? "";
        var nominal = nominals.FirstOrDefault(n => Str(n, "id") == Json.Str(body, "nominal_id"));
        if (nominal == null) return Json.Reply(400, "Nominal tidak ditemukan");
        var op = operators.First(o => Str(o, "id") == Str(nominal, "operator_id"));
        if (!op["prefixes"].AsArray().Any(p => number.StartsWith((string)p)))
            return Json.Reply(400, $"Nomor {number} bukan nomor {Str(op, "name")}");
        var i = Remember(new Inquiry
        {
            Pulsa = true, Account = account, Service = op, Product = nominal, Number = number,
            Nominal = (long)nominal["price"], Commission = (long)nominal["commission"], Price = (long)nominal["price"],
        });
        var inquery = new
        {
            number, nominal_id = Str(nominal, "id"), name = Str(nominal, "name"), price = i.Price,
            commission = i.Commission, selected_id = i.Id,
        };
        return Json.Reply(200, "Berhasil inquery", new
        {
            inquery.number, inquery.nominal_id, inquery.name, inquery.price, inquery.commission,
            inquiry_id = i.Id.ToString(), inquery,
        });
    }

    IResult Pay(Accounts.Account account, JsonObject body, bool pulsa, Func<Inquiry, object> details)
    {
        if (Json.Str(body, "password") != account.Password) return Json.Reply(400, "Password yang anda masukkan salah");
        lock (gate)
        {
            var i = inquiries.FirstOrDefault(q => q.Id.ToString() == Json.Str(body, "selected_id")
                && q.Account == account && q.Pulsa == pulsa && q.PaidId == null);
            if (i == null) return Json.Reply(400, "Inquiry tidak ditemukan atau sudah dibayar");
            var note = $"PPOB|{paid + 1}|{Str(i.Product, "name")} {i.Number}";
            if (accounts.AddBalance(account, -i.Price, note) == null) return Json.Reply(400, "Saldo tidak mencukupi");
            i.PaidId = ++paid;
            i.PaidAt = DateTime.Now;
            return Json.Reply(200, "Berhasil payment " + Str(i.Product, "name") + " - " + i.PaidId, details(i));
        }
    }

    /// <summary>A purchase as transaction and report row.</summary>
    static object Row(Inquiry i) => new
    {
        id = i.PaidId, number = i.Number, qty = 1, paxpaid = i.Price, status = "SUCCESS",
        product_name = Str(i.Product, "name"), created_at = Date(i.PaidAt), updated_at = Date(i.PaidAt),
        commission = new { nra_user = i.Commission.ToString() },
    };

    /// <summary>A prepaid electricity token: 20 digits from the transaction id and the meter number.</summary>
    static string Token(Inquiry i) =>
        string.Join("-", SHA256.HashData(Encoding.UTF8.GetBytes($"{i.PaidId}|{i.Number}")).Take(20)
            .Select(b => (char)('0' + b % 10)).Chunk(4).Select(c => new string(c)));

    IResult Report(Accounts.Account account, JsonObject body, bool pulsa)
    {
        bool Day(string key, out DateTime d) => DateTime.TryParseExact(Json.Str(body, key), "yyyy-MM-dd",
            CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        if (!Day("start_date", out var from) || !Day("end_date", out var to)) return Json.Reply(400, "Tanggal tidak valid");
        lock (gate)
        {
            var rows = inquiries.Where(i => i.Account == account && i.Pulsa == pulsa && i.PaidId != null
                && i.PaidAt >= from && i.PaidAt < to.AddDays(1)).Select(Row).ToList();
            return Json.Reply(200, $"{rows.Count} transaksi", rows);
        }
    }
}
