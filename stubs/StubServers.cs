// Stand-in starter: runs the store platform API, Netsis REST and Nebim V3 integrator stand-ins in-process, and shared JSON helpers.
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MeldeRo.Stubs;

public static class StubServers
{
    /// <summary>
    /// Starts the three stand-ins on 127.0.0.1, seeded from store.json, netsis.json and nebim.json in
    /// dataDir (default: the "stubdata" folder beside this assembly). The store's Netsis and Nebim V3
    /// config records point at the given ERP ports.
    /// </summary>
    public static async Task<StubHandle> StartAsync(int storePort, int netsisPort, int nebimPort, string? dataDir = null)
    {
        dataDir = Path.GetFullPath(dataDir ?? Path.Combine(AppContext.BaseDirectory, "stubdata"));
        var gate = new object();
        var store = J.Load(Path.Combine(dataDir, "store.json"));
        var netsis = J.Load(Path.Combine(dataDir, "netsis.json"));
        var nebim = J.Load(Path.Combine(dataDir, "nebim.json"));

        var apps = new[]
        {
            Build(storePort, dataDir, app => new StoreStub(store, gate, netsisPort, nebimPort).Map(app)),
            Build(netsisPort, dataDir, app => new NetsisStub(netsis, store, gate).Map(app)),
            Build(nebimPort, dataDir, app => new NebimStub(nebim, gate, dataDir).Map(app)),
        };
        var handle = new StubHandle(apps, store, netsis, nebim, gate, dataDir, storePort, netsisPort, nebimPort);
        try
        {
            foreach (var app in apps)
                await app.StartAsync();
        }
        catch
        {
            await handle.DisposeAsync();
            throw;
        }
        return handle;
    }

    private static WebApplication Build(int port, string dataDir, Action<WebApplication> map)
    {
        // The content root is the data folder, so no appsettings.json of a host project is picked up.
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = [], ContentRootPath = dataDir });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        map(app);
        return app;
    }
}

/// <summary>
/// The running stand-ins and their in-memory state. Handlers lock <see cref="Gate"/> while they read or
/// change the state; tests should do the same.
/// </summary>
public sealed class StubHandle : IAsyncDisposable
{
    private readonly WebApplication[] _apps;
    private bool _stopped;

    internal StubHandle(WebApplication[] apps, JsonObject store, JsonObject netsis, JsonObject nebim, object gate,
        string dataDir, int storePort, int netsisPort, int nebimPort)
    {
        _apps = apps;
        Store = store;
        Netsis = netsis;
        Nebim = nebim;
        Gate = gate;
        DataDir = dataDir;
        StorePort = storePort;
        NetsisPort = netsisPort;
        NebimPort = nebimPort;
    }

    /// <summary>Store platform tables by name (camelCase rows), plus the "netsis" and "nebimV3" config records.</summary>
    public JsonObject Store { get; }
    /// <summary>Netsis tables by name (TBLCASABIT, TBLSIPAMAS, NSF_BELGEBAGLANTIGETIR2, TBLEARSIV, TBLEFATURA, sp_...).</summary>
    public JsonObject Netsis { get; }
    /// <summary>Nebim V3 tables: Products, Locations, Customers, Orders.</summary>
    public JsonObject Nebim { get; }
    public object Gate { get; }
    public string DataDir { get; }
    public int StorePort { get; }
    public int NetsisPort { get; }
    public int NebimPort { get; }
    public string StoreUrl => $"http://127.0.0.1:{StorePort}/";
    public string NetsisUrl => $"http://127.0.0.1:{NetsisPort}";
    public string NebimUrl => $"http://127.0.0.1:{NebimPort}";

    public async Task StopAsync()
    {
        if (_stopped) return;
        _stopped = true;
        foreach (var app in _apps)
        {
            try { await app.StopAsync(); } catch (InvalidOperationException) { }
            await app.DisposeAsync();
        }
    }

    public ValueTask DisposeAsync() => new(StopAsync());
}

/// <summary>JSON helpers shared by the stand-ins. Every object is read case-insensitively.</summary>
internal static class J
{
    public static readonly JsonNodeOptions CI = new() { PropertyNameCaseInsensitive = true };
    private static readonly JsonDocumentOptions Doc = new() { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
    private static readonly JsonSerializerOptions Out = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static JsonObject Load(string path) => (JsonObject)JsonNode.Parse(File.ReadAllText(path), CI, Doc)!;

    public static JsonObject Obj() => new(CI);

    public static async Task<JsonObject> Body(HttpContext c)
    {
        var text = await new StreamReader(c.Request.Body).ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? Obj() : JsonNode.Parse(text, CI, Doc) as JsonObject ?? Obj();
    }

    /// <summary>A deep copy whose objects are all case-insensitive.</summary>
    public static JsonNode? Clone(JsonNode? n) => n is null ? null : JsonNode.Parse(n.ToJsonString(), CI);

    public static string? Str(JsonNode? n) => n is JsonValue v
        ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString())
        : null;

    public static int Int(JsonNode? n) => int.TryParse(Str(n), out var i) ? i : 0;

    public static bool Eq(JsonNode? a, JsonNode? b) => JsonNode.DeepEquals(a, b);

    public static bool Eq(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public static IEnumerable<JsonObject> Rows(JsonNode? table) => table is JsonArray a ? a.OfType<JsonObject>() : [];

    public static IResult Json(JsonNode? n, int status = 200) =>
        Results.Content(n?.ToJsonString(Out) ?? "null", "application/json; charset=utf-8", null, status);

    /// <summary>prefix + (largest number after prefix among codes, + 1), zero-padded to digits.</summary>
    public static string NextCode(IEnumerable<string?> codes, string prefix, int digits)
    {
        var max = codes.Where(c => c != null && c.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            .Select(c => long.TryParse(c![prefix.Length..], out var n) ? n : 0)
            .DefaultIfEmpty(0).Max();
        return prefix + (max + 1).ToString("D" + digits);
    }
}
