// Stand-in for the TorvoNex app's REST backend: the run's memory of users, balances and tokens.
//
// data/users.json: {"users": [{"password": "...", "deposit": 1500000, "user": {<User as the app reads
// it, without "deposit">}}]}. "deposit" is a whole number of rupiah; it is sent as "1500000.00", the
// form the app's DepositTotal parses. A user's "upline" is the id of another user.
//
// Logins (username, client pair, access and refresh tokens, their expiries) outlive a run: they are
// kept in torvonex-grassapi/logins.json under the system's temporary folder, read when Accounts is
// built (dropping those of unknown users or past their refresh life) and written after every login,
// renewal and expiry, so a phone that kept its login finds its session after a restart. Guest
// tokens and balances stay per run.

using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GrassApi;

public sealed class Accounts
{
    public const long AccessSeconds = 3600;
    static readonly TimeSpan RefreshLife = TimeSpan.FromDays(30);

    public sealed class Account
    {
        public string Password;
        public long Balance;
        public JsonObject User;
        public string Username => (string)User["username"];
    }

    public sealed class Session
    {
        public Account Account;
        public string ClientId, ClientSecret, AccessToken, RefreshToken;
        public DateTime AccessExpires, RefreshExpires;
    }

    /// <summary>A token from get_token: it lets one login through, with the client pair it was given.</summary>
    public sealed class Guest
    {
        public string AccessToken, ClientId, ClientSecret;
        public DateTime Expires;
    }

    readonly object gate = new();
    readonly List<Account> accounts = new();
    readonly Dictionary<string, Guest> guests = new();
    readonly Dictionary<string, Session> byAccess = new();
    readonly Dictionary<string, Session> byRefresh = new();

    public static string LoginsFile => Path.Combine(Path.GetTempPath(), "torvonex-grassapi", "logins.json");

    public Accounts(JsonObject data)
    {
        foreach (var u in data["users"].AsArray())
            accounts.Add(new Account
            {
                Password = (string)u["password"],
                Balance = (long)u["deposit"],
                User = u["user"].AsObject(),
            });
        LoadLogins();
    }

    sealed record SavedLogin(string Username, string ClientId, string ClientSecret, string AccessToken,
        string RefreshToken, DateTime AccessExpires, DateTime RefreshExpires);

    void LoadLogins()
    {
        if (!File.Exists(LoginsFile)) return;
        List<SavedLogin> saved;
        try { saved = System.Text.Json.JsonSerializer.Deserialize<List<SavedLogin>>(File.ReadAllText(LoginsFile)); }
        catch (System.Text.Json.JsonException) { return; }
        foreach (var l in saved ?? new List<SavedLogin>())
        {
            var account = Find(l.Username);
            if (account == null || l.RefreshExpires <= DateTime.UtcNow) continue;
            var s = new Session
            {
                Account = account, ClientId = l.ClientId, ClientSecret = l.ClientSecret, AccessToken = l.AccessToken,
                RefreshToken = l.RefreshToken, AccessExpires = l.AccessExpires, RefreshExpires = l.RefreshExpires,
            };
            byAccess[s.AccessToken] = s;
            byRefresh[s.RefreshToken] = s;
        }
    }

    /// <summary>Writes the live logins; called holding the gate.</summary>
    void SaveLogins()
    {
        var saved = byRefresh.Values.Select(s => new SavedLogin(s.Account.Username, s.ClientId, s.ClientSecret,
            s.AccessToken, s.RefreshToken, s.AccessExpires, s.RefreshExpires)).ToList();
        Directory.CreateDirectory(Path.GetDirectoryName(LoginsFile));
        File.WriteAllText(LoginsFile, System.Text.Json.JsonSerializer.Serialize(saved));
    }

    static string NewToken(int bytes = 24) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

    public static string FormatDeposit(long balance) => balance.ToString(CultureInfo.InvariantCulture) + ".00";

    public Account Find(string username) =>
        accounts.FirstOrDefault(a => string.Equals(a.Username, username?.Trim(), StringComparison.OrdinalIgnoreCase));

    public Account FindById(string id) =>
        accounts.FirstOrDefault(a => a.User["id"]?.ToJsonString() == id);

    /// <summary>Every account, as they stand now.</summary>
    public List<Account> All()
    {
        lock (gate) return accounts.ToList();
    }

    /// <summary>Adds an account for this run (balance 0), giving its user the next free id.</summary>
    public Account Add(JsonObject user, string password)
    {
        lock (gate)
        {
            user["id"] = accounts.Max(a => (long)a.User["id"]) + 1;
            var account = new Account { Password = password, User = user };
            accounts.Add(account);
            return account;
        }
    }

    public Guest NewGuest()
    {
        var g = new Guest
        {
            AccessToken = NewToken(),
            ClientId = "tnx-" + NewToken(6),
            ClientSecret = NewToken(16),
            Expires = DateTime.UtcNow.AddSeconds(AccessSeconds),
        };
        lock (gate) guests[g.AccessToken] = g;
        return g;
    }

    public Guest FindGuest(string token)
    {
        lock (gate)
            return token != null && guests.TryGetValue(token, out var g) && g.Expires > DateTime.UtcNow ? g : null;
    }

    /// <summary>Opens a session for the account, using up the guest token and keeping its client pair.</summary>
    public Session Login(Account account, Guest guest)
    {
        var s = new Session { Account = account, ClientId = guest.ClientId, ClientSecret = guest.ClientSecret };
        lock (gate)
        {
            guests.Remove(guest.AccessToken);
            Issue(s);
            SaveLogins();
        }
        return s;
    }

    /// <summary>The live session of a refresh token, or null when unknown or past its life.</summary>
    public Session FindByRefresh(string refreshToken)
    {
        lock (gate)
            return refreshToken != null && byRefresh.TryGetValue(refreshToken, out var s) && s.RefreshExpires > DateTime.UtcNow ? s : null;
    }

    /// <summary>The session of a live access token, or null.</summary>
    public Session FindByAccess(string accessToken)
    {
        lock (gate)
            return accessToken != null && byAccess.TryGetValue(accessToken, out var s) && s.AccessExpires > DateTime.UtcNow ? s : null;
    }

    /// <summary>Gives the session new tokens; the old access and refresh tokens stop working.</summary>
    public void Renew(Session s)
    {
        lock (gate)
        {
            byAccess.Remove(s.AccessToken);
            byRefresh.Remove(s.RefreshToken);
            Issue(s);
            SaveLogins();
        }
    }

    void Issue(Session s)
    {
        s.AccessToken = NewToken();
        s.RefreshToken = NewToken();
        s.AccessExpires = DateTime.UtcNow.AddSeconds(AccessSeconds);
        s.RefreshExpires = DateTime.UtcNow.Add(RefreshLife);
        byAccess[s.AccessToken] = s;
        byRefresh[s.RefreshToken] = s;
    }

    /// <summary>Ends every session of the account; returns how many there were.</summary>
    public int Expire(Account account)
    {
        lock (gate)
        {
            var ended = byRefresh.Values.Where(s => s.Account == account).ToList();
            foreach (var s in ended)
            {
                byAccess.Remove(s.AccessToken);
                byRefresh.Remove(s.RefreshToken);
            }
            SaveLogins();
            return ended.Count;
        }
    }

    public long Balance(Account account)
    {
        lock (gate) return account.Balance;
    }

    /// <summary>One change of a balance in this run: the balance before, the amount (negative: a debit), its note "TYPE|ref|text".</summary>
    public sealed record BalanceChange(long Id, Account Account, long Before, long Amount, string Note, DateTime At);

    readonly List<BalanceChange> changes = new();

    /// <summary>
    /// Adds amount to the balance unless it would fall below 0, booking the change with its note
    /// ("TYPE|ref|text", e.g. "PPOB|12|PLN 20.000 1234"); returns the new balance or null.
    /// </summary>
    public long? AddBalance(Account account, long amount, string note)
    {
        lock (gate)
        {
            if (account.Balance + amount < 0) return null;
            changes.Add(new BalanceChange(changes.Count + 1, account, account.Balance, amount, note, DateTime.Now));
            return account.Balance += amount;
        }
    }

    /// <summary>The account's balance changes of this run, oldest first.</summary>
    public List<BalanceChange> Changes(Account account)
    {
        lock (gate) return changes.Where(c => c.Account == account).ToList();
    }

    /// <summary>The user as the app reads it, with the balance of now.</summary>
    public JsonObject UserJson(Account account)
    {
        var user = account.User.DeepClone().AsObject();
        user["deposit"] = FormatDeposit(Balance(account));
        return user;
    }
}
