// Stand-in for the TorvoNex app's REST backend: the banner area.
//
// data/banners.json: {"banners": [{"id", "photo", "description", "link", "status" (1 shown, 0 hidden),
// "created_at" "yyyy-MM-dd HH:mm"}]}.
// GET /rest/exec?banner=<anything> -> SpecialOfferModel: 200 details[{id, photo, description, link}] of
//     the shown banners.

using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Banners
{
    readonly List<JsonObject> shown;

    public Banners(JsonObject data)
    {
        shown = data["banners"].AsArray().Select(b => b.AsObject()).Where(b => (long)b["status"] == 1).ToList();
    }

    public IResult Exec(string value) =>
        Json.Reply(200, $"{shown.Count} banner", shown.Select(b => new
        {
            id = (long)b["id"],
            photo = (string)b["photo"],
            description = (string)b["description"],
            link = (string)b["link"],
        }).ToList());
}
