// Stand-in for the Nebim V3 integrator: sessions, RunProc procedures over its own tables (seeded from data/nebim.json) and POST of customers (ModelType 3) and orders (ModelType 6).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MeldeRo.Stubs;

internal sealed class NebimStub(JsonObject db, object gate, string dataDir)
{
    private readonly HashSet<string> _sessions = [];

    public void Map(WebApplication app)
    {
        app.MapGet("/IntegratorService/Connect", () =>
        {
            lock (gate)
            {
                var id = Guid.NewGuid().ToString("N");
                _sessions.Add(id);
                return J.Json(new JsonObject { ["SessionId"] = id });
            }
        });
        // The session sits in the path: /(S(<session id>))/IntegratorService/RunProc or /POST.
        app.MapPost("/{session}/IntegratorService/{operation}", async (string session, string operation, HttpContext c) =>
        {
            var body = await J.Body(c);
            lock (gate)
            {
                var m = Regex.Match(session, @"^\(S\((.+)\)\)$");
                if (!m.Success || !_sessions.Contains(m.Groups[1].Value))
                    return Error("Oturum gecersiz", 401);
                return operation.ToUpperInvariant() switch
                {
                    "RUNPROC" => RunProc(body),
                    "POST" => Post(body),
                    _ => Error("Bilinmeyen islem: " + operation, 404),
                };
            }
        });
    }

    private static IResult Error(string message, int status = 400) =>
        J.Json(new JsonObject { ["ModelType"] = 0, ["ExceptionMessage"] = message, ["StatusCode"] = status }, status);

    private JsonArray Table(string name) => db[name] as JsonArray ?? throw new KeyNotFoundException(name);

    private IResult RunProc(JsonObject body)
    {
        string? Param(string name) => J.Str(J.Rows(body["Parameters"]).FirstOrDefault(p => J.Eq(J.Str(p["Name"]), name))?["Value"]);

        var proc = J.Str(body["ProcName"]);
        JsonArray? rows = proc?.ToLowerInvariant() switch
        {
            "sp_dordaviaproducts" => new JsonArray(J.Rows(Table("Products")).Select(WithImagePaths).ToArray<JsonNode>()),
            "sp_dordavialocations" => (JsonArray)Table("Locations").DeepClone(),
            "sp_dordaviacheckcustomer" => new JsonArray(J.Rows(Table("Customers"))
                .Where(c => J.Rows(c["Communications"]).Any(x => J.Int(x["CommunicationTypeCode"]) == 3 && J.Eq(J.Str(x["CommAddress"]), Param("Email"))))
                .Select(c => (JsonNode)new JsonObject { ["CurrAccCode"] = J.Clone(c["CurrAccCode"]), ["Email"] = Param("Email") }).ToArray()),
            "sp_dordaviacheckorder" => new JsonArray(J.Rows(Table("Orders"))
                .Where(o => J.Eq(J.Str(o["DocumentNumber"]), Param("DocumentNumber")))
                .Select(o => (JsonNode)new JsonObject { ["OrderNumber"] = J.Clone(o["OrderNumber"]), ["DocumentNumber"] = J.Clone(o["DocumentNumber"]) }).ToArray()),
            _ => null,
        };
        return rows is null ? Error("Bilinmeyen prosedur: " + proc) : J.Json(rows);
    }

    // Image1..8 hold paths relative to the data folder; the integrator answers with absolute paths.
    private JsonObject WithImagePaths(JsonObject product)
    {
        var row = (JsonObject)J.Clone(product)!;
        for (var i = 1; i <= 8; i++)
            if (J.Str(row["Image" + i]) is { Length: > 0 } path)
                row["Image" + i] = Path.GetFullPath(Path.Combine(dataDir, path));
        return row;
    }

    private IResult Post(JsonObject body)
    {
        var row = (JsonObject)J.Clone(body)!;
        switch (J.Int(body["ModelType"]))
        {
            case 3:
                var customers = Table("Customers");
                row["CurrAccCode"] = J.NextCode(customers.Select(c => J.Str(c?["CurrAccCode"])), "MUS-", 5);
                customers.Add(row);
                return J.Json(row.DeepClone());
            case 6:
                var orders = Table("Orders");
                var customer = J.Str(body["CustomerCode"]);
                if (!J.Rows(Table("Customers")).Any(c => J.Eq(J.Str(c["CurrAccCode"]), customer)))
                    return Error("Musteri bulunamadi: " + customer);
                row["OrderNumber"] = J.NextCode(orders.Select(o => J.Str(o?["OrderNumber"])), "1-WS-", 6);
                orders.Add(row);
                return J.Json(row.DeepClone());
            default:
                return Error("Desteklenmeyen ModelType: " + J.Str(body["ModelType"]));
        }
    }
}
