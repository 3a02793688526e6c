// Stand-in for the TorvoNex app's REST backend: the sub-agent ("Reseller") area.
//
// A sub-agent is a user of data/users.json whose "upline" is the agent's id; its user carries
// "subagent_configuration" {commission 0-100, placement A/L/R} and "devices" [{device_type,
// device_id, created_at}]. Every route needs "Authorization: Bearer <access token of a login>"
// (else 401 "Sesi anda telah kadaluarsa, silakan login kembali", as /deposits/balance).
// POST /rest/users/subagent {client_id}
//      -> SubAgentListModel: 200 details{subagents: [the caller's sub-agents, member_phone = phone]}.
// POST /rest/users/subagent/registration  SubAgentObj {name, username, password, email, gender,
//      member_phone, birth_date, placement, commission}
//      -> SubAgentNewModel: 200 details{data: the new sub-agent without password, referral}; a new
//         account with that password (balance 0, role "sub", upline = the caller).
//         400: name, username, password or email empty; username taken (any case); gender not L/P;
//         placement not A/L/R; commission not 0-100 (a new sub-agent's unpicked gender or placement).
// POST /rest/users/subagent/configuration {client_id, id, commission, placement[, password]}
//      -> 200 with the new configuration; a password replaces the sub-agent's login password.
//         400 "Sub agent tidak ditemukan" when id is not the caller's sub-agent.
// POST /rest/users/reset_device {client_id, id} -> 200, the sub-agent's devices emptied; 400 as above.

using System.Text.Json.Nodes;

namespace GrassApi;

public static class SubAgents
{
    public static void Map(RouteGroupBuilder rest, Accounts accounts)
    {
        rest.MapPost("/users/subagent", (HttpRequest req) => Call(req, accounts, (me, body) =>
            Json.Reply(200, "Berhasil mendapatkan subagent", new { subagents = SubAgentsOf(accounts, me).Select(a => Listed(accounts, a)).ToList() })));

        rest.MapPost("/users/subagent/registration", (HttpRequest req) => Call(req, accounts, (me, body) =>
        {
            if (new[] { "name", "username", "password", "email" }.Any(f => string.IsNullOrWhiteSpace(Json.Str(body, f))))
                return Json.Reply(400, "Nama, username, password dan email wajib diisi");
            if (accounts.Find(Json.Str(body, "username")) != null) return Json.Reply(400, "Username sudah digunakan");
            if (Json.Str(body, "gender") is not ("L" or "P")) return Json.Reply(400, "Jenis kelamin harus L atau P");
            var config = Config(body);
            if (config == null) return Json.Reply(400, "Placement harus A, L atau R dan komisi 0 sampai 100");

            var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            var account = accounts.Add(new JsonObject
            {
                ["username"] = Json.Str(body, "username").Trim(), ["name"] = Json.Str(body, "name"),
                ["email"] = Json.Str(body, "email"), ["phone"] = Json.Str(body, "member_phone"), ["role"] = "sub",
                ["is_employee"] = 0, ["gender"] = Json.Str(body, "gender"),
                ["birth_date"] = Json.Str(body, "birth_date")?.Split(' ')[0], ["actived"] = "1",
                ["upline"] = me.User["id"].ToJsonString(), ["login_status"] = "0", ["created_at"] = now, ["updated_at"] = now,
                ["subagent_configuration"] = config, ["devices"] = new JsonArray(),
            }, Json.Str(body, "password"));
            return Json.Reply(200, "Sub agent berhasil didaftarkan", new
            {
                data = Data(account),
                referral = new { referral = account.Username.ToUpperInvariant(), user_id = (long)account.User["id"], id = (long)account.User["id"] },
            });
        }));

        rest.MapPost("/users/subagent/configuration", (HttpRequest req) => Call(req, accounts, (me, body) =>
        {
            var sub = SubAgentsOf(accounts, me).FirstOrDefault(a => a.User["id"].ToJsonString() == Json.Str(body, "id"));
            if (sub == null) return Json.Reply(400, "Sub agent tidak ditemukan");
            sub.User["subagent_configuration"] = Config(body);
            if (!string.IsNullOrEmpty(Json.Str(body, "password"))) sub.Password = Json.Str(body, "password");
            return Json.Reply(200, "Konfigurasi sub agent berhasil disimpan", new { data = Data(sub) });
        }));

        rest.MapPost("/users/reset_device", (HttpRequest req) => Call(req, accounts, (me, body) =>
        {
            var sub = SubAgentsOf(accounts, me).FirstOrDefault(a => a.User["id"].ToJsonString() == Json.Str(body, "id"));
            if (sub == null) return Json.Reply(400, "Sub agent tidak ditemukan");
            sub.User["devices"] = new JsonArray();
            return Json.Reply(200, "Device sub agent berhasil direset", new { data = Data(sub) });
        }));
    }

    /// <summary>Reads the body and the caller's session, then runs the route.</summary>
    static async Task<IResult> Call(HttpRequest req, Accounts accounts, Func<Accounts.Account, JsonObject, IResult> route)
    {
        var body = await Json.ReadBody(req);
        var session = accounts.FindByAccess(Json.Bearer(req));
        if (session == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
        return route(session.Account, body);
    }

    static IEnumerable<Accounts.Account> SubAgentsOf(Accounts accounts, Accounts.Account me) =>
        accounts.All().Where(a => Json.Str(a.User, "upline") == me.User["id"].ToJsonString());

    /// <summary>{commission, placement} of the body, or null when either is out of range.</summary>
    static JsonObject Config(JsonObject body) =>
        long.TryParse(Json.Str(body, "commission"), out long commission) && commission is >= 0 and <= 100
            && Json.Str(body, "placement") is "A" or "L" or "R"
            ? new JsonObject { ["commission"] = commission, ["placement"] = Json.Str(body, "placement") }
            : null;

    static JsonObject Listed(Accounts accounts, Accounts.Account a)
    {
        var user = accounts.UserJson(a);
        user["member_phone"] = Json.Str(a.User, "phone");
        return user;
    }

    /// <summary>The sub-agent as SubAgentData: without its password, commission as text.</summary>
    static object Data(Accounts.Account a)
    {
        var config = a.User["subagent_configuration"] as JsonObject;
        return new
        {
            username = a.Username, name = Json.Str(a.User, "name"), email = Json.Str(a.User, "email"),
            birth_date = Json.Str(a.User, "birth_date"), gender = Json.Str(a.User, "gender"),
            member_phone = Json.Str(a.User, "phone"), placement = config == null ? null : Json.Str(config, "placement"),
            commission = config == null ? null : Json.Str(config, "commission"),
        };
    }
}
