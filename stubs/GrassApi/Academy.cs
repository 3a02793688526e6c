// Stand-in for the TorvoNex app's REST backend: the academy area.
//
// data/academy.json: {"contents": [{id, judul, tipe "Video"|"Audio", youtube_video_id (videos) or
// audio_url (audio), durasi, tags [], status (1 shown, 0 hidden)}],
// "tools": [{id, nama, harga, photo_url, stok, deskripsi}]}.
// GET /rest/exec?cbo_content=<anything> -> CBOContentModel: 200 details[] of the shown contents, in data order.
// GET /rest/exec?cbo_tools=<anything>   -> CBOToolModel: 200 details[{id, nama, harga, photo_url,
//     tersedia (stok > 0), deskripsi}].

using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Academy
{
    readonly List<JsonObject> contents, tools;

    public Academy(JsonObject data)
    {
        contents = data["contents"].AsArray().Select(c => c.AsObject()).Where(c => (long)c["status"] == 1).ToList();
        tools = data["tools"].AsArray().Select(t => t.AsObject()).ToList();
    }

    public IResult Contents(string value) => Json.Reply(200, $"{contents.Count} konten", contents);

    public IResult Tools(string value) =>
        Json.Reply(200, $"{tools.Count} tools", tools.Select(t => new
        {
            id = (long)t["id"],
            nama = (string)t["nama"],
            harga = (long)t["harga"],
            photo_url = (string)t["photo_url"],
            tersedia = (long)t["stok"] > 0,
            deskripsi = (string)t["deskripsi"],
        }).ToList());
}
