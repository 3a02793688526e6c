// Stand-in for the TorvoNex app's REST backend: the business-trip requests (SPPD) of a company's operators.
//
// data/sppd_requests.json: {"requests": [...]}, each in the app's RequestDinasDetail shape plus user_id (the
// operator's); times are offsets from the server's start, as in data/flight_transactions.json
// (FlightReports.Dated): created_at "@-3h", dates "@6d".
// POST /rest/sppd/request {client_id, from, to} "Authorization: Bearer <access token>" -> DinasRequstModel:
//      details = the user's requests created from..to (both days, "yyyy-MM-dd"), in the file's order;
//      unknown or expired token -> 401 "Sesi anda telah kadaluarsa, silakan login kembali".

using System.Text.Json.Nodes;

namespace GrassApi;

public static class Sppd
{
    public static void Map(RouteGroupBuilder rest, Accounts accounts, JsonObject data)
    {
        var start = DateTime.Now;
        var requests = data["requests"].AsArray().Select(r => FlightReports.Dated(r.DeepClone(), start).AsObject()).ToList();
        rest.MapPost("/sppd/request", async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            var session = accounts.FindByAccess(Json.Bearer(req));
            if (session == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
            var inRange = Deposits.Range(body, "from", "to");
            if (inRange == null) return Json.Reply(400, "Tanggal tidak valid");
            return Json.Reply(200, "Berhasil mendapatkan data", requests
                .Where(r => (long)r["user_id"] == (long)session.Account.User["id"] && inRange(FlightReports.Created(r))).ToList());
        });
    }
}
