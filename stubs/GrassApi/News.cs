// Stand-in for the TorvoNex app's REST backend: the news area.
//
// data/news.json: {"news": [{id, title, content (HTML), created_at, updated_at "yyyy-MM-dd HH:mm",
// deleted_at (null, or the time it was deleted)}]}.
// POST /rest/supports/news   "Authorization: Bearer <access token of a login>", body {client_id}
//      -> NewsDataModel: 200 details{news[]} newest first, deleted ones left out;
//         unknown or expired token -> 401 "Sesi anda telah kadaluarsa, silakan login kembali".

using System.Text.Json.Nodes;

namespace GrassApi;

public static class News
{
    public static void Map(RouteGroupBuilder rest, Accounts accounts, JsonObject data)
    {
        var news = data["news"].AsArray().Select(n => n.AsObject())
            .Where(n => n["deleted_at"] == null)
            .OrderByDescending(n => (string)n["created_at"], StringComparer.Ordinal).ToList();

        rest.MapPost("/supports/news", async (HttpRequest req) =>
        {
            if (accounts.FindByAccess(Json.Bearer(req)) == null)
                return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
            return Json.Reply(200, $"{news.Count} berita", new { news });
        });
    }
}
