// Stand-in for the Netsis REST API: token, SQL queries over its own tables (seeded from data/netsis.json), accounts (ARPs) and order slips (ItemSlips).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MeldeRo.Stubs;

internal sealed class NetsisStub(JsonObject db, JsonObject store, object gate)
{
    // Form field -> member of the store's Netsis config record.
    private static readonly (string Form, string Config)[] Credentials =
    [
        ("grant_type", "grantType"), ("branchcode", "branchCode"), ("password", "password"), ("username", "username"),
        ("dbname", "dbName"), ("dbuser", "dbUser"), ("dbpassword", "dbPassword"), ("dbtype", "dbType"),
    ];

    // NSF_BELGEBAGLANTIGETIR2(document no, link type, account code) filters its rows on these columns.
    private static readonly string[] LinkArgs = ["KAYNAK_BELGE", "TIP", "CARI_KOD"];

    private const RegexOptions Ci = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    private const string Literal = @"'((?:[^']|'')*)'";

    private readonly HashSet<string> _tokens = [];

    public void Map(WebApplication app)
    {
        app.MapGet("/api/v2/token", async (HttpContext c) =>
        {
            var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
            lock (gate)
            {
                var config = store["netsis"];
                if (form is null || Credentials.Any(x => ((string?)form[x.Form] ?? "") != (J.Str(config?[x.Config]) ?? "")))
                    return J.Json(new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "Kullanici bilgileri hatali" }, 401);
                var token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                return J.Json(new JsonObject { ["accessToken"] = token, ["tokenType"] = "bearer" });
            }
        });
        app.MapPost("/api/v2/Queries", (HttpRequest r) => Run(r.HttpContext, Query));
        app.MapPost("/api/v2/ARPs", (HttpRequest r) => Run(r.HttpContext, CreateAccount));
        app.MapPost("/api/v2/ItemSlips", (HttpRequest r) => Run(r.HttpContext, CreateSlip));
    }

    private async Task<IResult> Run(HttpContext c, Func<JsonObject, IResult> f)
    {
        var auth = c.Request.Headers.Authorization.ToString();
        var body = await J.Body(c);
        lock (gate)
        {
            if (!auth.StartsWith("Bearer ") || !_tokens.Contains(auth[7..].Trim()))
                return J.Json(new JsonObject { ["isSuccessful"] = false, ["errorDesc"] = "Yetkisiz" }, 401);
            return f(body);
        }
    }

    private static IResult Answer(JsonNode? data) => J.Json(new JsonObject { ["isSuccessful"] = true, ["data"] = data });

    private static IResult Error(string message) =>
        J.Json(new JsonObject { ["isSuccessful"] = false, ["errorDesc"] = message }, 400);

    private JsonArray Table(string name) => db[name] as JsonArray ?? throw new KeyNotFoundException(name);

    /// <summary>
    /// Runs the small SQL the client sends: SELECT [DISTINCT] cols|* FROM table|function(args)
    /// [WHERE col = 'x' | col = @p | col LIKE 'x%' AND ...]; a MAX(...) select answers prefix + (max + 1),
    /// or prefix + (@seed + 1) under ISNULL(..., @seed) when no row matches.
    /// </summary>
    private IResult Query(JsonObject body)
    {
        var sql = J.Str(body["sql"]) ?? "";
        var prms = J.Rows(body["params"] ?? body["parameters"]).ToList();
        var m = Regex.Match(sql, @"^\s*SELECT\s+(?<d>DISTINCT\s+)?(?<cols>.+?)\s+FROM\s+(?<t>\w+)\s*(?:\((?<args>[^)]*)\))?(?:\s+WHERE\s+(?<w>.+?))?\s*;?\s*$", Ci);
        if (!m.Success || db[m.Groups["t"].Value] is not JsonArray) return Error("Sorgu anlasilamadi: " + sql);

        IEnumerable<JsonObject> rows = J.Rows(Table(m.Groups["t"].Value));
        var args = Regex.Matches(m.Groups["args"].Value, Literal).Select(x => Unquote(x.Groups[1].Value)).ToList();
        for (var i = 0; i < args.Count && i < LinkArgs.Length; i++)
        {
            var (col, val) = (LinkArgs[i], args[i]);
            rows = rows.Where(r => J.Eq(J.Str(r[col]), val));
        }
        string? likeColumn = null, likePrefix = null;
        foreach (Match w in Regex.Matches(m.Groups["w"].Value, @"(\w+)\s*(=|LIKE)\s*(?:" + Literal + @"|@(\w+))", Ci))
        {
            var col = w.Groups[1].Value;
            var val = w.Groups[4].Success
                ? J.Str(prms.FirstOrDefault(p => J.Eq(J.Str(p["name"])?.TrimStart('@'), w.Groups[4].Value))?["value"])
                : Unquote(w.Groups[3].Value);
            if (w.Groups[2].Value.Equals("LIKE", StringComparison.OrdinalIgnoreCase))
            {
                (likeColumn, likePrefix) = (col, val!.TrimEnd('%'));
                rows = rows.Where(r => J.Str(r[col])?.StartsWith(likePrefix, StringComparison.OrdinalIgnoreCase) == true);
            }
            else
                rows = rows.Where(r => J.Eq(J.Str(r[col]), val));
        }

        var cols = m.Groups["cols"].Value.Trim();
        JsonArray result;
        if (cols.Contains("MAX(", StringComparison.OrdinalIgnoreCase) && likeColumn is not null)
        {
            // SELECT 'lead' + CAST(MAX(<number after lead>) + 1 ...) AS Alias: NULL when no row matches.
            var lead = Unquote(Regex.Match(cols, Literal).Groups[1].Value);
            var alias = Regex.Match(cols, @"AS\s+'?(\w+)'?\s*$", Ci).Groups[1].Value;
            var numbers = rows.Select(r => J.Str(r[likeColumn]) ?? "")
                .Select(v => long.TryParse(v.StartsWith(lead, StringComparison.OrdinalIgnoreCase) ? v[lead.Length..] : v, out var n) ? n : (long?)null)
                .Where(n => n.HasValue).ToList();
            // ISNULL(..., @seed) stands for the max when no row matches.
            var seed = Regex.Match(cols, @"ISNULL\(.*,\s*@(\w+)\)", Ci);
            if (numbers.Count == 0 && seed.Success)
                numbers.Add(long.Parse(J.Str(prms.First(p => J.Eq(J.Str(p["name"])?.TrimStart('@'), seed.Groups[1].Value))["value"])!));
            result = new JsonArray(new JsonObject { [alias] = numbers.Count == 0 ? null : lead + (numbers.Max() + 1) });
        }
        else if (cols == "*")
            result = new JsonArray(rows.Select(r => J.Clone(r)).ToArray());
        else
        {
            var picks = cols.Split(',').Select(x => Regex.Match(x.Trim(), @"^(\w+)(?:\s+AS\s+'?(\w+)'?)?$", Ci))
                .Select(x => (Col: x.Groups[1].Value, Alias: x.Groups[2].Success ? x.Groups[2].Value : x.Groups[1].Value)).ToList();
            var projected = rows.Select(r => new JsonObject(picks.Select(p => KeyValuePair.Create(p.Alias, r[p.Col]?.DeepClone())))).ToList();
            if (m.Groups["d"].Success)
                projected = projected.DistinctBy(x => x.ToJsonString()).ToList();
            result = new JsonArray(projected.ToArray<JsonNode>());
        }
        return Answer(result);
    }

    /// <summary>Stores the account (CariTemelBilgi plus TcKimlikNo) in TBLCASABIT; a taken CARI_KOD is refused.</summary>
    private IResult CreateAccount(JsonObject body)
    {
        if (body["CariTemelBilgi"] is not JsonObject basic) return Error("CariTemelBilgi bos");
        var code = J.Str(basic["CARI_KOD"]);
        var accounts = Table("TBLCASABIT");
        if (string.IsNullOrWhiteSpace(code) || J.Rows(accounts).Any(r => J.Eq(J.Str(r["CARI_KOD"]), code)))
            return Error($"Cari kod gecersiz veya kullanimda: {code}");
        var row = Upper(basic);
        row["TCKIMLIKNO"] = J.Clone(body["CariEkBilgi"]?["TcKimlikNo"]);
        accounts.Add(row);
        return Answer(new JsonObject { ["cariTemelBilgi"] = row.DeepClone(), ["cariEkBilgi"] = J.Clone(body["CariEkBilgi"]) });
    }

    /// <summary>
    /// Stores the slip in TBLSIPAMAS and invoices it at once: a document link to a new e-archive
    /// invoice number and an e-archive row with a new ETTN.
    /// </summary>
    private IResult CreateSlip(JsonObject body)
    {
        if (body["FatUst"] is not JsonObject head) return Error("FatUst bos");
        var no = J.Str(head["FATIRS_NO"]);
        var account = J.Str(head["CariKod"]);
        var slips = Table("TBLSIPAMAS");
        if (string.IsNullOrWhiteSpace(no) || J.Rows(slips).Any(r => J.Eq(J.Str(r["FATIRS_NO"]), no)))
            return Error($"Belge no gecersiz veya kullanimda: {no}");
        if (!J.Rows(Table("TBLCASABIT")).Any(r => J.Eq(J.Str(r["CARI_KOD"]), account)))
            return Error($"Cari bulunamadi: {account}");

        var slip = Upper(head);
        slip["CARI_KOD"] = account;
        slip["KALEMLER"] = J.Clone(body["Kalems"]);
        slips.Add(slip);

        var archive = Table("TBLEARSIV");
        var invoiceNo = J.NextCode(archive.Select(r => J.Str(r?["FATIRS_NO"])), "ARS", 12);
        Table("NSF_BELGEBAGLANTIGETIR2").Add(new JsonObject(J.CI)
        {
            ["KAYNAK_BELGE"] = no, ["TIP"] = "6", ["CARI_KOD"] = account, ["HEDEF_BELGE"] = invoiceNo,
        });
        archive.Add(new JsonObject(J.CI)
        {
            ["FATIRS_NO"] = invoiceNo, ["FTIRSIP"] = "1", ["CARI_KODU"] = account, ["UUID"] = Guid.NewGuid().ToString().ToUpperInvariant(),
        });
        return Answer(slip.DeepClone());
    }

    private static string Unquote(string s) => s.Replace("''", "'");

    // Netsis column names are not case-sensitive; rows keep them upper-case.
    private static JsonObject Upper(JsonObject o) =>
        new(o.Select(p => KeyValuePair.Create(p.Key.ToUpperInvariant(), J.Clone(p.Value))), J.CI);
}
