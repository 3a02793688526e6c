// Stand-in for the TorvoNex app's REST backend: the sign-up area and its location lists.
//
// data/locations.json: {"provinces": [{id, name}], "cities": [{id, province_id, name}],
// "subdistricts": [{id, city_id, name}]}; the parent ids are text, as the app's LocationSelectorModel
// reads them (a city is told from a province by its province_id, a subdistrict by its city_id).
// GET  /rest/registration/provinces                -> bare array of the provinces
// GET  /rest/registration/cities?province_id=      -> bare array of the province's cities
// GET  /rest/registration/subdistricts?city_id=    -> bare array of the city's subdistricts
//      unknown parent -> HTTP 404 with the status envelope.
// POST /rest/registration/send  RegInput {name, gender, phone, email, address, province_id, city_id,
//      subdistrict_id}, no login -> 200 "Pendaftaran berhasil..." without details; the sign-up is
//      remembered for this run. 400: a field missing, the subdistrict not in the city
//      or the city not in the province, the email or phone already used by a user or a sign-up.

using System.Text.Json.Nodes;

namespace GrassApi;

public static class Registration
{
    public static void Map(RouteGroupBuilder rest, Accounts accounts, JsonObject locations)
    {
        List<JsonObject> Level(string name) => locations[name].AsArray().Select(n => n.AsObject()).ToList();
        List<JsonObject> provinces = Level("provinces"), cities = Level("cities"), subdistricts = Level("subdistricts");
        var signUps = new List<JsonObject>();

        IResult Children(List<JsonObject> parents, List<JsonObject> children, string key, string id, string what) =>
            parents.Any(p => Json.Str(p, "id") == id)
                ? Results.Json(children.Where(c => Json.Str(c, key) == id).ToList())
                : Json.Reply(404, what + " tidak ditemukan", http: 404);

        rest.MapGet("/registration/provinces", () => Results.Json(provinces));
        rest.MapGet("/registration/cities", (string province_id) =>
            Children(provinces, cities, "province_id", province_id, "Provinsi"));
        rest.MapGet("/registration/subdistricts", (string city_id) =>
            Children(cities, subdistricts, "city_id", city_id, "Kota"));

        rest.MapPost("/registration/send", async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            var fields = new[] { "name", "gender", "phone", "email", "address", "province_id", "city_id", "subdistrict_id" };
            var missing = fields.FirstOrDefault(f => string.IsNullOrWhiteSpace(Json.Str(body, f)));
            if (missing != null) return Json.Reply(400, $"Data {missing} wajib diisi");
            if (!subdistricts.Any(s => Json.Str(s, "id") == Json.Str(body, "subdistrict_id") && Json.Str(s, "city_id") == Json.Str(body, "city_id"))
                || !cities.Any(c => Json.Str(c, "id") == Json.Str(body, "city_id") && Json.Str(c, "province_id") == Json.Str(body, "province_id")))
                return Json.Reply(400, "Lokasi tidak sesuai");

            var known = accounts.All().Select(a => a.User);
            lock (signUps)
            {
                string email = Json.Str(body, "email").Trim(), phone = Json.Str(body, "phone").Trim();
                if (known.Concat(signUps).Any(u => string.Equals(Json.Str(u, "email"), email, StringComparison.OrdinalIgnoreCase)))
                    return Json.Reply(400, "Email sudah terdaftar");
                if (known.Concat(signUps).Any(u => Json.Str(u, "phone") == phone))
                    return Json.Reply(400, "Nomor HP sudah terdaftar");
                signUps.Add(body);
            }
            return Json.Reply(200, "Pendaftaran berhasil, data anda akan segera kami proses");
        });
    }
}
