// Stand-in for the TorvoNex app's REST backend: the CBO catalogue and the product shop (carts,
// couriers, orders paid from the deposit).
//
// data/cbo_products.json: {"products": [the app's Product: id, nama_produk, harga, manfaat, deskripsi,
// deskripsi_pendek, images[]]}.
// data/products.json: {"products": [{id, name, description, specification (text), stock, normal_price,
// real_price, point, weight (grams), photo}], "orders": [seed orders as /orders/reports/detail gives
// them, with the user_id of their user]}.
// data/couriers.json: {"couriers": [{code, name, services: [{id, service, description, etd, rates:
// {"<province id>": rupiah per kg}}]}]}; a destination is a subdistrict of data/locations.json.
// GET  /rest/exec (none of the other /exec keys) -> CboProductModel: 200 details[] the catalogue.
// The routes below take a login's Bearer token (else 401 "Sesi anda telah kadaluarsa, silakan login
// kembali") and act on its user; carts, stock and orders live for one server run.
// GET  /rest/products -> ProductListModel: details{products[{id, name, stock, prices, photo_path...}]}
// POST /rest/products/show {product_id} -> GetProductDetail: the product with photos[]; unknown 400
// POST /rest/carts {client_id, product_id, quantity} -> AddToCartModel: details{total_product, the sum of
//      the cart's quantities}; quantity (may be negative) is added to the product's line, a line at 0 is
//      removed; a line above the stock 400 "Stok tidak mencukupi", the cart unchanged.
// GET  /rest/carts?client_id= -> ProductCartModel: details{carts[{id, product_id, quantity, product_detail}]}
// POST /rest/registration/cost {destination, weight} -> CourierListModel: details[{code, name, costs[{service,
//      description, cost[{value, etd, note, fare_courier_id (the service id)}]}]}]; value = the service's rate
//      for the destination's province × the weight in kg rounded up (at least 1); unknown subdistrict 400.
// POST /rest/orders {client_id, name, phone, address, subdistrict_id, fare_courier_id} -> the new order as
//      /orders/reports/detail; 400: empty cart, no name, phone or address, unknown fare or subdistrict, a
//      line above the stock, a total above the balance ("Saldo tidak mencukupi"). The total (real prices ×
//      quantities + the fare recomputed) is charged as "PRODUK|<order id>|Order produk"; the stock is
//      lowered and the cart emptied.
// POST /rest/orders/reports {client_id} -> ProductReportModel: details[] the user's orders, newest first
// POST /rest/orders/reports/detail {client_id, order_id} -> ProductReportDetailModel: details{id, status,
//      payment_method, payment_date, total_payment, created_at, details[lines: price and total_price as
//      text, the courier's cost on the first line]}; an order not the user's 400.

using System.Globalization;
using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Products
{
    sealed class Line
    {
        public long Id, Quantity;
        public JsonObject Product;
    }

    readonly Accounts accounts;
    readonly List<JsonObject> catalogue, products, couriers, cities, subdistricts;
    readonly List<(Accounts.Account Account, JsonObject Order)> orders = new();
    readonly Dictionary<Accounts.Account, List<Line>> carts = new();
    readonly object gate = new();
    long lines;

    public Products(Accounts accounts, JsonObject cbo, JsonObject shop, JsonObject courierData, JsonObject locations)
    {
        this.accounts = accounts;
        List<JsonObject> Of(JsonObject data, string key) => data[key].AsArray().Select(n => n.AsObject()).ToList();
        catalogue = Of(cbo, "products");
        products = Of(shop, "products");
        couriers = Of(courierData, "couriers");
        cities = Of(locations, "cities");
        subdistricts = Of(locations, "subdistricts");
        foreach (var order in Of(shop, "orders"))
        {
            orders.Add((accounts.FindById(Json.Str(order, "user_id")), order));
            order.Remove("user_id");
        }
    }

    /// <summary>GET /rest/exec without a known key: the CBO catalogue.</summary>
    public IResult Catalogue(string value) => Json.Reply(200, $"{catalogue.Count} produk", catalogue);

    static string Date(DateTime at) => at.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    /// <summary>A product as the app's product_detail reads it (the photo as photo_path).</summary>
    static JsonObject Detail(JsonObject product)
    {
        var detail = product.DeepClone().AsObject();
        var photo = Json.Str(detail, "photo");
        detail.Remove("photo");
        detail["photo_path"] = new JsonObject { ["thumb_url"] = photo, ["photo_url"] = photo };
        return detail;
    }

    JsonObject Find(string id) => products.FirstOrDefault(p => Json.Str(p, "id") == id);

    List<Line> Cart(Accounts.Account account) =>
        carts.TryGetValue(account, out var cart) ? cart : carts[account] = new List<Line>();

    /// <summary>The province id of a subdistrict; null when the subdistrict is unknown.</summary>
    string Province(string subdistrictId)
    {
        var subdistrict = subdistricts.FirstOrDefault(s => Json.Str(s, "id") == subdistrictId);
        return subdistrict == null ? null : Json.Str(cities.First(c => Json.Str(c, "id") == Json.Str(subdistrict, "city_id")), "province_id");
    }

    static long Fare(JsonNode service, string province, double grams) =>
        (long)service["rates"][province] * Math.Max(1, (long)Math.Ceiling(grams / 1000));

    public void Map(RouteGroupBuilder rest)
    {
        On(rest, "GET", "/products", (a, b) =>
            Json.Reply(200, "Berhasil mendapatkan produk", new { products = products.Select(Detail).ToList() }));

        On(rest, "POST", "/products/show", (a, b) =>
        {
            var product = Find(Json.Str(b, "product_id"));
            if (product == null) return Json.Reply(400, "Produk tidak ditemukan");
            var detail = Detail(product);
            detail["photos"] = new JsonArray(new JsonObject { ["id"] = 1, ["photo_url"] = Json.Str(product, "photo"), ["thumb_url"] = Json.Str(product, "photo") });
            return Json.Reply(200, "Berhasil mendapatkan detail produk", detail);
        });

        On(rest, "POST", "/carts", (a, b) =>
        {
            var product = Find(Json.Str(b, "product_id"));
            if (product == null) return Json.Reply(400, "Produk tidak ditemukan");
            long.TryParse(Json.Str(b, "quantity"), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long added);
            var cart = Cart(a);
            var line = cart.FirstOrDefault(l => l.Product == product);
            long quantity = (line?.Quantity ?? 0) + added;
            if (quantity > (long)product["stock"]) return Json.Reply(400, "Stok tidak mencukupi");
            if (line == null) cart.Add(line = new Line { Id = ++lines, Product = product });
            line.Quantity = quantity;
            cart.RemoveAll(l => l.Quantity <= 0);
            return Json.Reply(200, "Produk masuk keranjang", new { total_product = cart.Sum(l => l.Quantity) });
        });

        On(rest, "GET", "/carts", (a, b) => Json.Reply(200, "Berhasil mendapatkan keranjang", new
        {
            carts = Cart(a).Select(l => new { id = l.Id, product_id = (long)l.Product["id"], quantity = l.Quantity, product_detail = Detail(l.Product) }).ToList(),
        }));

        On(rest, "POST", "/registration/cost", (a, b) =>
        {
            var province = Province(Json.Str(b, "destination"));
            if (province == null) return Json.Reply(400, "Kecamatan tujuan tidak ditemukan");
            double.TryParse(Json.Str(b, "weight"), NumberStyles.Float, CultureInfo.InvariantCulture, out double grams);
            return Json.Reply(200, "Berhasil mendapatkan ongkos kirim", couriers.Select(c => new
            {
                code = Json.Str(c, "code"), name = Json.Str(c, "name"),
                costs = c["services"].AsArray().Select(s => new
                {
                    service = (string)s["service"], description = (string)s["description"],
                    cost = new[] { new { value = Fare(s, province, grams), etd = (string)s["etd"], note = "", fare_courier_id = (long)s["id"] } },
                }).ToList(),
            }).ToList());
        });

        On(rest, "POST", "/orders", (a, b) =>
        {
            var cart = Cart(a);
            if (cart.Count == 0) return Json.Reply(400, "Keranjang belanja kosong");
            if (new[] { "name", "phone", "address" }.Any(f => string.IsNullOrWhiteSpace(Json.Str(b, f))))
                return Json.Reply(400, "Nama, nomor telepon dan alamat wajib diisi");
            var province = Province(Json.Str(b, "subdistrict_id"));
            var (courier, service) = couriers.SelectMany(c => c["services"].AsArray().Select(s => (c, s.AsObject())))
                .FirstOrDefault(f => Json.Str(f.Item2, "id") == Json.Str(b, "fare_courier_id"));
            if (province == null || service == null) return Json.Reply(400, "Kurir tidak ditemukan");
            if (cart.Any(l => l.Quantity > (long)l.Product["stock"])) return Json.Reply(400, "Stok tidak mencukupi");

            long ongkir = Fare(service, province, cart.Sum(l => (double)l.Product["weight"] * l.Quantity));
            long Price(Line l) => (long)l.Product["real_price"] * l.Quantity;
            long id = orders.Max(o => (long)o.Order["id"]) + 1, total = cart.Sum(Price) + ongkir;
            if (accounts.AddBalance(a, -total, $"PRODUK|{id}|Order produk") == null) return Json.Reply(400, "Saldo tidak mencukupi");

            string now = Date(DateTime.Now);
            var order = new JsonObject
            {
                ["id"] = id, ["status"] = "paid", ["payment_method"] = "deposit", ["payment_date"] = now,
                ["total_payment"] = total, ["created_at"] = now,
                ["details"] = new JsonArray(cart.Select((l, i) => (JsonNode)new JsonObject
                {
                    ["id"] = l.Id, ["quantity"] = l.Quantity, ["price"] = Json.Str(l.Product, "real_price"),
                    ["courier_id"] = Json.Str(courier, "code"), ["courier_service_id"] = (string)service["service"],
                    ["courier_cost"] = i == 0 ? ongkir : 0, ["last_status"] = "Diproses", ["total_price"] = Price(l).ToString(),
                    ["created_at"] = now, ["updated_at"] = now, ["product_detail"] = Detail(l.Product),
                }).ToArray()),
            };
            foreach (var l in cart) l.Product["stock"] = (long)l.Product["stock"] - l.Quantity;
            cart.Clear();
            orders.Add((a, order));
            return Json.Reply(200, "Pesanan berhasil dibayar dengan deposit", order);
        });

        On(rest, "POST", "/orders/reports", (a, b) =>
        {
            var mine = orders.Where(o => o.Account == a).Select(o => o.Order).Reverse().ToList();
            return Json.Reply(200, $"{mine.Count} order", mine);
        });

        On(rest, "POST", "/orders/reports/detail", (a, b) =>
        {
            var order = orders.FirstOrDefault(o => o.Account == a && Json.Str(o.Order, "id") == Json.Str(b, "order_id")).Order;
            return order == null ? Json.Reply(400, "Order tidak ditemukan") : Json.Reply(200, "Berhasil mendapatkan detail order", order);
        });
    }

    /// <summary>A route for a login's session, one request at a time: the handler gets its account and the body ({} for a GET).</summary>
    void On(RouteGroupBuilder rest, string method, string path, Func<Accounts.Account, JsonObject, IResult> handler) =>
        rest.MapMethods(path, new[] { method }, async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            var session = accounts.FindByAccess(Json.Bearer(req));
            if (session == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
            lock (gate) return handler(session.Account, body);
        });
}
