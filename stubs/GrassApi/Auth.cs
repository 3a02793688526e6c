// Stand-in for the TorvoNex app's REST backend: the login area.
//
// GET  /rest/get_token   -> LoginModel with details.token of a new guest token (it is remembered for an
//                           hour and lets one login through) and the client pair the session will keep.
// POST /rest/get_access  body UserLogin; grant_type "login"/"refresh_token".
//   login:          "Authorization: Bearer <guest token>", username, password.
//                   -> 200 details{token, user}; wrong or unknown credentials -> 400
//                   "Username atau password salah"; unknown guest token -> 401.
//   refresh_token:  client_id, client_secret, refresh_token of a session (Authorization not needed).
//                   -> 200 with new tokens and the same user; unknown, used or expired refresh token ->
//                   401 "Sesi anda telah kadaluarsa, silakan login kembali".
// POST /rest/_stub/expire {username}  test helper: ends the user's sessions.

using System.Text.Json.Nodes;

namespace GrassApi;

public static class Auth
{
    const string Expired = "Sesi anda telah kadaluarsa, silakan login kembali";

    public static void Map(RouteGroupBuilder rest, Accounts accounts)
    {
        rest.MapGet("/get_token", () =>
        {
            var g = accounts.NewGuest();
            return Json.Reply(200, "Token berhasil dibuat", new
            {
                token = new
                {
                    access_token = g.AccessToken,
                    token_type = "Bearer",
                    expires_in = Accounts.AccessSeconds,
                    client_id = g.ClientId,
                    client_secret = g.ClientSecret,
                },
            });
        });

        rest.MapPost("/get_access", async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            switch (Json.Str(body, "grant_type")?.Trim().ToLowerInvariant())
            {
                case "login":
                    return Login(accounts, Json.Bearer(req), body);
                case "refresh_token":
                    return Refresh(accounts, body);
                default:
                    return Json.Reply(400, "grant_type tidak dikenal");
            }
        });

        rest.MapPost("/_stub/expire", async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            var account = body == null ? null : accounts.Find(Json.Str(body, "username"));
            if (account == null) return Json.Reply(404, "User tidak ditemukan", http: 404);
            return Json.Reply(200, $"{accounts.Expire(account)} sesi diakhiri");
        });
    }

    static IResult Login(Accounts accounts, string bearer, JsonObject body)
    {
        var guest = accounts.FindGuest(bearer);
        if (guest == null) return Json.Reply(401, "Token tidak valid, silakan ulangi login");

        string username = Json.Str(body, "username"), password = Json.Str(body, "password");
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(password))
            return Json.Reply(400, "Username dan password wajib diisi");

        var account = accounts.Find(username);
        if (account == null || account.Password != password)
            return Json.Reply(400, "Username atau password salah");

        return SessionReply(accounts, accounts.Login(account, guest), "Login berhasil");
    }

    static IResult Refresh(Accounts accounts, JsonObject body)
    {
        var session = accounts.FindByRefresh(Json.Str(body, "refresh_token"));
        if (session == null) return Json.Reply(401, Expired);

        accounts.Renew(session);
        return SessionReply(accounts, session, "Token berhasil diperbarui");
    }

    static IResult SessionReply(Accounts accounts, Accounts.Session s, string message)
    {
        return Json.Reply(200, message, new
        {
            token = new
            {
                access_token = s.AccessToken,
                token_type = "Bearer",
                expires_in = Accounts.AccessSeconds,
                refresh_token = s.RefreshToken,
                client_id = s.ClientId,
                client_secret = s.ClientSecret,
            },
            user = accounts.UserJson(s.Account),
        });
    }
}
