// Stand-in for the TorvoNex app's REST backend: the deposit area.
//
// POST /rest/deposits/balance   "Authorization: Bearer <access token of a login>", any body
//      -> UserDepositeModel: 200 details{deposit: "1500000.00"} (the balance as changed in this run);
//         unknown or expired token -> 401 "Sesi anda telah kadaluarsa, silakan login kembali".
// POST /rest/_stub/deposit {username, amount}   test helper: adds a whole amount (may be negative)
//      -> the same shape with the new balance; unknown user HTTP 404; bad amount or balance below 0 HTTP 400.

namespace GrassApi;

public static class Deposits
{
    public static void Map(RouteGroupBuilder rest, Accounts accounts)
    {
        rest.MapPost("/deposits/balance", async (HttpRequest req) =>
        {
            if (await Json.ReadBody(req) == null) return Json.Reply(400, "Format permintaan tidak valid", http: 400);
            var session = accounts.FindByAccess(Json.Bearer(req));
            if (session == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
            return Json.Reply(200, "Saldo deposit", new { deposit = Accounts.FormatDeposit(accounts.Balance(session.Account)) });
        });

        rest.MapPost("/_stub/deposit", async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            if (body == null) return Json.Reply(400, "Format permintaan tidak valid", http: 400);
            var account = accounts.Find(Json.Str(body, "username"));
            if (account == null) return Json.Reply(404, "User tidak ditemukan", http: 404);
            if (!long.TryParse(Json.Str(body, "amount"), System.Globalization.NumberStyles.AllowLeadingSign,
                    System.Globalization.CultureInfo.InvariantCulture, out long amount))
                return Json.Reply(400, "amount harus bilangan bulat", http: 400);
            var balance = accounts.AddBalance(account, amount, "TOPUP|stub|Tambah saldo");
            if (balance == null) return Json.Reply(400, "Saldo tidak mencukupi", http: 400);
            return Json.Reply(200, "Saldo deposit diperbarui", new { deposit = Accounts.FormatDeposit(balance.Value) });
        });
    }
}
