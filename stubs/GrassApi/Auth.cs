// Stand-in for the TorvoNex app's REST backend: the login area.
//
// GET  /rest/get_token   -> LoginModel with details.token of a new guest token (it is remembered for an
//                           hour and lets one login through) and the client pair the session will keep.
// POST /rest/get_access  body UserLogin; grant_type "login"/"refresh_token" or 0/1 (the app's enum).
//   login:          "Authorization: Bearer <guest token>", username, password.
//                   -> 200 details{token, user, upline, banners}; wrong or unknown credentials -> 400
//                   "Username atau password salah"; unknown guest token -> 401.
//   refresh_token:  client_id, client_secret, refresh_token of a session (Authorization not needed).
//                   -> 200 with new tokens and the same user; unknown, used or expired refresh token ->
//                   401 "Sesi anda telah kadaluarsa, silakan login kembali"; other client pair -> 400.
// POST /rest/_stub/expire {username}  test helper: ends the user's sessions.

using System.Text.Json.Nodes;

namespace GrassApi;

public static class Auth
{
    const string Expired = "Sesi anda telah kadaluarsa, silakan login kembali";

    public static void Map(RouteGroupBuilder rest, Accounts accounts, Banners banners)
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
            if (body == null) return Json.Reply(400, "Format permintaan tidak valid", http: 400);
            switch (Json.Str(body, "grant_type")?.Trim().ToLowerInvariant())
            {
                case "login":
                case "0":
                    return Login(accounts, banners, Json.Bearer(req), body);
                case "refresh_token":
                case "1":
                    return Refresh(accounts, banners, body);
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

    static IResult Login(Accounts accounts, Banners banners, string bearer, JsonObject body)
    {
        var guest = accounts.FindGuest(bearer);
        if (guest == null) return Json.Reply(401, "Token tidak valid, silakan ulangi login");

        string username = Json.Str(body, "username"), password = Json.Str(body, "password");
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(password))
            return Json.Reply(400, "Username dan password wajib diisi");

        var account = accounts.Find(username);
        if (account == null || account.Password != password)
            return Json.Reply(400, "Username atau password salah");
        if ((string)account.User["suspended"] == "1")
            return Json.Reply(400, "Akun anda sedang ditangguhkan, silakan hubungi upline anda");

        return SessionReply(accounts, banners, accounts.Login(account, guest), "Login berhasil");
    }

    static IResult Refresh(Accounts accounts, Banners banners, JsonObject body)
    {
        var session = accounts.FindByRefresh(Json.Str(body, "refresh_token"));
        if (session == null) return Json.Reply(401, Expired);
        if (session.ClientId != Json.Str(body, "client_id") || session.ClientSecret != Json.Str(body, "client_secret"))
            return Json.Reply(400, "Client id atau client secret tidak valid");

        accounts.Renew(session);
        return SessionReply(accounts, banners, session, "Token berhasil diperbarui");
    }

    static IResult SessionReply(Accounts accounts, Banners banners, Accounts.Session s, string message)
    {
        var upline = accounts.FindById((string)s.Account.User["upline"]);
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
            upline = upline == null ? null : new
            {
                nama = (string)upline.User["name"],
                email = (string)upline.User["email"],
                phone = (string)upline.User["phone"],
            },
            banners = banners.ForLogin(),
        });
    }
}
