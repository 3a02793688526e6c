// Stand-in for the TorvoNex app's REST backend: the tour area.
//
// data/tours.json: {"tours": [<TourDetail as the app reads it: id, code, name (with the day count),
// valid_until "yyyy-MM-dd HH:mm", pax_allotment, pax_available, price, commission, full_payment
// (0: instalments allowed), max_installments, dp_in_percent (0: dp_in_amount is the DP), dp_in_amount,
// status, is_international, tour_type{id ("UMR" for umrah), name}, img_files and pdf_files
// [{id, file_type, file_path (absolute URL)}]>]}.
// GET /rest/tours   "Authorization: Bearer <access token of a login>"
//      -> TourModelSearching: 200 details[] of the tours valid today or later, soonest first (none: []);
//         unknown or expired token -> 401 "Sesi anda telah kadaluarsa, silakan login kembali".

using System.Globalization;
using System.Text.Json.Nodes;

namespace GrassApi;

public static class Tours
{
    public static void Map(RouteGroupBuilder rest, Accounts accounts, JsonObject data)
    {
        var tours = data["tours"].AsArray().Select(t => t.AsObject()).ToList();
        DateTime ValidUntil(JsonObject t) =>
            DateTime.ParseExact((string)t["valid_until"], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

        rest.MapGet("/tours", (HttpRequest req) =>
        {
            if (accounts.FindByAccess(Json.Bearer(req)) == null)
                return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
            var valid = tours.Where(t => ValidUntil(t).Date >= DateTime.Today).OrderBy(ValidUntil).ToList();
            return Json.Reply(200, $"{valid.Count} paket tour", valid);
        });
    }
}
