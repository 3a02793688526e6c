// Stand-in for the TorvoNex app's REST backend: the deposit area.
//
// POST /rest/deposits/balance   "Authorization: Bearer <access token of a login>", any body
//      -> UserDepositeModel: 200 details{deposit: "1500000.00"} (the balance as changed in this run);
//         unknown or expired token -> 401 "Sesi anda telah kadaluarsa, silakan login kembali".
// POST /rest/_stub/deposit {username, amount}   test helper: adds a whole amount (may be negative)
//      -> the same shape with the new balance; unknown user HTTP 404; bad amount or balance below 0 HTTP 400.
//
// data/banks.json: {"banks": [{id, bank_name, number, owner_name, status (1 listed, 0 not)}]}.
// The routes below take a login's Bearer token (else 401 as /deposits/balance) and act on its user;
// tickets live for one server run. Dates in bodies are "yyyy-MM-dd"; a range holds both days.
// POST /rest/deposits/bank_lists {client_id} -> BankListModel: details{banks[]} of the listed banks.
// POST /rest/deposits/ticket {client_id, nominal, bank_id, note} -> TopupModel: details{ticket{id,
//      nominal_request, unique_code (3 digits, none of the user's waiting tickets has it), nominal
//      (request + code), note, status "waiting-transfer", bank, created_at, updated_at}}; 400 when
//      nominal is not a whole number >= 100000 or bank_id is not a listed bank.
// POST /rest/deposits/ticket/histories {client_id, start_date, end_date} -> TopupHistoryModel:
//      details{ticket_histories[]} (tickets with sip_bank_id) created in the range, newest first.
// POST /rest/deposits/ticket/cancel {client_id, ticket_id} -> CancelDepositModel: the user's
//      "waiting-transfer" ticket becomes "cancel"; any other ticket 400 "Tiket tidak dapat dibatalkan".
// POST /rest/deposits/histories {client_id, start_date, end_date} -> DepositHistoryModel:
//      details{deposit_histories[{id, deposit (balance before), debit or credit, note, created_at,
//      updated_at}]}, the user's balance changes of this run in the range, newest first.
// POST /rest/_stub/topup/accept {ticket_id}   test helper: a waiting ticket becomes "accepted" and its
//      nominal is added to the balance ("TOPUP|<id>|Topup <bank>"); unknown ticket HTTP 404, a ticket
//      not waiting HTTP 400.

using System.Globalization;
using System.Text.Json.Nodes;

namespace GrassApi;

public static class Deposits
{
    sealed class Ticket
    {
        public long Id, NominalRequest, UniqueCode;
        public Accounts.Account Account;
        public string Note, Status;
        public JsonObject Bank;
        public DateTime CreatedAt, UpdatedAt;

        public object ToJson(bool withBankId = false) => new
        {
            id = Id, sip_bank_id = withBankId ? (long?)Bank["id"] : null, nominal_request = NominalRequest,
            unique_code = UniqueCode, nominal = NominalRequest + UniqueCode, note = Note, status = Status,
            bank = Bank, created_at = Date(CreatedAt), updated_at = Date(UpdatedAt),
        };
    }

    static string Date(DateTime at) => at.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    /// <summary>The body's start_date..end_date (or other keys) as "is this moment inside"; null when a date is not yyyy-MM-dd.</summary>
    internal static Func<DateTime, bool> Range(JsonObject body, string fromKey = "start_date", string toKey = "end_date")
    {
        if (!DateTime.TryParseExact(Json.Str(body, fromKey), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var from)
            || !DateTime.TryParseExact(Json.Str(body, toKey), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var to))
            return null;
        return at => at >= from && at < to.AddDays(1);
    }

    public static void Map(RouteGroupBuilder rest, Accounts accounts, JsonObject banksData)
    {
        var banks = banksData["banks"].AsArray().Select(b => b.AsObject()).Where(b => (long)b["status"] == 1).ToList();
        var tickets = new List<Ticket>();
        var random = new Random();

        // The session's account for a body, or the reply to give instead.
        async Task<(Accounts.Account, JsonObject, IResult)> Open(HttpRequest req)
        {
            var body = await Json.ReadBody(req);
            var session = accounts.FindByAccess(Json.Bearer(req));
            if (session == null) return (null, null, Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali"));
            return (session.Account, body, null);
        }

        rest.MapPost("/deposits/bank_lists", async (HttpRequest req) =>
        {
            var (_, _, error) = await Open(req);
            return error ?? Json.Reply(200, "Berhasil mendapatkan list bank.", new { banks });
        });

        rest.MapPost("/deposits/ticket", async (HttpRequest req) =>
        {
            var (account, body, error) = await Open(req);
            if (error != null) return error;
            if (!long.TryParse(Json.Str(body, "nominal"), NumberStyles.None, CultureInfo.InvariantCulture, out long nominal) || nominal < 100000)
                return Json.Reply(400, "Minimal Topup adalah Rp100.000");
            var bank = banks.FirstOrDefault(b => b["id"].ToJsonString() == Json.Str(body, "bank_id"));
            if (bank == null) return Json.Reply(400, "Rekening tujuan tidak ditemukan");
            lock (tickets)
            {
                var used = tickets.Where(t => t.Account == account && t.Status == "waiting-transfer").Select(t => t.UniqueCode).ToHashSet();
                var free = Enumerable.Range(100, 900).Select(c => (long)c).Where(c => !used.Contains(c)).ToList();
                var ticket = new Ticket
                {
                    Id = tickets.Count + 1, Account = account, NominalRequest = nominal, UniqueCode = free[random.Next(free.Count)],
                    Note = Json.Str(body, "note") ?? "", Status = "waiting-transfer", Bank = bank, CreatedAt = DateTime.Now,
                };
                ticket.UpdatedAt = ticket.CreatedAt;
                tickets.Add(ticket);
                return Json.Reply(200, "Tiket deposit berhasil", new { ticket = ticket.ToJson() });
            }
        });

        rest.MapPost("/deposits/ticket/histories", async (HttpRequest req) =>
        {
            var (account, body, error) = await Open(req);
            if (error != null) return error;
            var inRange = Range(body);
            if (inRange == null) return Json.Reply(400, "Tanggal tidak valid");
            lock (tickets)
                return Json.Reply(200, "Success get histories", new
                {
                    ticket_histories = tickets.Where(t => t.Account == account && inRange(t.CreatedAt)).Reverse().Select(t => t.ToJson(true)).ToList(),
                });
        });

        rest.MapPost("/deposits/ticket/cancel", async (HttpRequest req) =>
        {
            var (account, body, error) = await Open(req);
            if (error != null) return error;
            lock (tickets)
            {
                var ticket = tickets.FirstOrDefault(t => t.Account == account && t.Id.ToString() == Json.Str(body, "ticket_id"));
                if (ticket == null || ticket.Status != "waiting-transfer") return Json.Reply(400, "Tiket tidak dapat dibatalkan");
                ticket.Status = "cancel";
                ticket.UpdatedAt = DateTime.Now;
                return Json.Reply(200, "Topup deposit berhasil dibatalkan");
            }
        });

        rest.MapPost("/deposits/histories", async (HttpRequest req) =>
        {
            var (account, body, error) = await Open(req);
            if (error != null) return error;
            var inRange = Range(body);
            if (inRange == null) return Json.Reply(400, "Tanggal tidak valid");
            return Json.Reply(200, "Success get histories", new
            {
                deposit_histories = accounts.Changes(account).Where(c => inRange(c.At)).Reverse().Select(c => new
                {
                    id = c.Id, deposit = c.Before, debit = c.Amount < 0 ? -c.Amount : (long?)null, credit = c.Amount >= 0 ? c.Amount : (long?)null,
                    note = c.Note, created_at = Date(c.At), updated_at = Date(c.At),
                }).ToList(),
            });
        });

        rest.MapPost("/_stub/topup/accept", async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
            lock (tickets)
            {
                var ticket = tickets.FirstOrDefault(t => t.Id.ToString() == Json.Str(body, "ticket_id"));
                if (ticket == null) return Json.Reply(404, "Tiket tidak ditemukan", http: 404);
                if (ticket.Status != "waiting-transfer") return Json.Reply(400, "Tiket tidak menunggu transfer", http: 400);
                ticket.Status = "accepted";
                ticket.UpdatedAt = DateTime.Now;
                var balance = accounts.AddBalance(ticket.Account, ticket.NominalRequest + ticket.UniqueCode, $"TOPUP|{ticket.Id}|Topup {ticket.Bank["bank_name"]}");
                return Json.Reply(200, "Topup diterima", new { deposit = Accounts.FormatDeposit(balance.Value) });
            }
        });

        rest.MapPost("/deposits/balance", async (HttpRequest req) =>
        {
            var session = accounts.FindByAccess(Json.Bearer(req));
            if (session == null) return Json.Reply(401, "Sesi anda telah kadaluarsa, silakan login kembali");
            return Json.Reply(200, "Saldo deposit", new { deposit = Accounts.FormatDeposit(accounts.Balance(session.Account)) });
        });

        rest.MapPost("/_stub/deposit", async (HttpRequest req) =>
        {
            var body = await Json.ReadBody(req);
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
