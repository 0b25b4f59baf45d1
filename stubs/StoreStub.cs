// Stand-in for the DordaVia store platform web API: a small shop kept in memory, seeded from data/store.json, answering the routes DordaViaClient calls.
using System.Text.Json.Nodes;

namespace MeldeRo.Stubs;

internal sealed class StoreStub
{
    // A row member "<x>Id" (or "...<X>Id", e.g. invoiceDistrictId) is answered with the referenced row as "<x>" next to it.
    private static readonly Dictionary<string, string> Refs = new(StringComparer.OrdinalIgnoreCase)
    {
        ["source"] = "sources", ["tax"] = "taxes", ["manufacturer"] = "manufacturers", ["supplier"] = "suppliers",
        ["category"] = "categories", ["currencyType"] = "currencyTypes", ["orderStatus"] = "orderStatuses",
        ["paymentType"] = "paymentTypes", ["cargoCompany"] = "cargoCompanies", ["cargoFeeType"] = "cargoFeeTypes",
        ["customer"] = "customers", ["district"] = "districts", ["city"] = "cities", ["country"] = "countries",
    };

    // The only list filters the client sends.
    private static readonly Dictionary<string, string> Filters = new()
    {
        ["sources"] = "sourceTypeId", ["cities"] = "countryId", ["districts"] = "cityId", ["orders"] = "isManualTransfer",
    };

    private readonly JsonObject _db;
    private readonly object _gate;
    private int _nextId;

    public StoreStub(JsonObject db, object gate, int netsisPort, int nebimPort)
    {
        _db = db;
        _gate = gate;
        _db["netsis"]!["url"] = $"http://127.0.0.1:{netsisPort}";
        _db["nebimV3"]!["url"] = $"http://127.0.0.1:{nebimPort}";
        _nextId = MaxId(db) + 1;
    }

    public void Map(WebApplication app)
    {
        app.MapGet("/api/{xs}", (string xs) => Run(() => List(xs, null)));
        app.MapGet("/api/{xs}/{id:int}", (string xs, int id) => Run(() => Read(xs, id)));
        app.MapPost("/api/{xs}/list", (string xs, HttpContext c) => Run(c, b => List(xs, b)));
        app.MapPost("/api/{xs}/read", (string xs, HttpContext c) => Run(c, b => Read(xs, IdOf(b))));
        app.MapPost("/api/{xs}", (string xs, HttpContext c) => Run(c, b => Create(xs, b)));
        app.MapPut("/api/{xs}", (string xs, HttpContext c) => Run(c, b => Update(xs, IdOf(b), b)));
        app.MapDelete("/api/{xs}", (string xs, HttpContext c) => Run(c, b => Remove(xs, IdOf(b))));
        app.MapPut("/api/{xs}/erp-code", (string xs, HttpContext c) => Run(c, b => Update(xs, IdOf(b), b)));
        app.MapPut("/api/{xs}/{id:int}/invoice", (string xs, int id, HttpContext c) => Run(c, b => Update(xs, id, b)));
        app.MapPost("/api/products/import", (HttpRequest r) => Run(r.HttpContext, ImportProduct));
        app.MapPost("/api/products/import-image", (HttpRequest r) => Run(r.HttpContext, ImportImages));
        app.MapFallback(() => J.Json(Envelope(false, "Bulunamadi", null), 404));
    }

    private IResult Run(Func<IResult> f)
    {
        lock (_gate) return f();
    }

    private async Task<IResult> Run(HttpContext c, Func<JsonObject, IResult> f)
    {
        var body = await J.Body(c);
        lock (_gate) return f(body);
    }

    private static JsonObject Envelope(bool ok, string message, JsonNode? data) =>
        new() { ["success"] = ok, ["message"] = message, ["data"] = data, ["error"] = ok ? null : message };

    private static IResult Ok(JsonNode? data) => J.Json(Envelope(true, "Islem basarili", data));

    private static IResult Fail(string message) => J.Json(Envelope(false, message, null));

    // "option-groups" -> "optionGroups", "nebim-v3" -> "nebimV3"
    private static string Table(string xs) => string.Concat(xs.Split('-').Select((p, i) => i == 0 ? p : char.ToUpperInvariant(p[0]) + p[1..]));

    private static int IdOf(JsonObject b) =>
        J.Int(b["id"] ?? b.FirstOrDefault(p => p.Key.EndsWith("Id", StringComparison.OrdinalIgnoreCase) && p.Value is JsonValue).Value);

    private JsonObject? Find(string table, int id) => J.Rows(_db[table]).FirstOrDefault(r => id != 0 && J.Int(r["id"]) == id);

    private IResult List(string xs, JsonObject? body)
    {
        var t = Table(xs);
        if (_db[t] is not JsonArray rows) return Fail("Liste bulunamadi");
        var key = Filters.GetValueOrDefault(t);
        var filter = key is null ? null : body?[key];
        var hits = J.Rows(rows).Where(r => filter is null || J.Eq(r[key!], filter));
        return Ok(new JsonArray(hits.Select(r => t == "orders" ? new JsonObject { ["id"] = r["id"]!.DeepClone() } : Out(t, r)).ToArray()));
    }

    private IResult Read(string xs, int id)
    {
        var t = Table(xs);
        if (_db[t] is JsonObject config) return Ok(Out(t, config));
        return Find(t, id) is { } row ? Ok(Out(t, row)) : Fail("Kayit bulunamadi");
    }

    private IResult Create(string xs, JsonObject body)
    {
        var t = Table(xs);
        if (_db[t] is not JsonArray rows) return Fail("Kayit eklenemedi");
        var row = Camel(body);
        // The same name under the same source and parent is the same row: it is updated, not copied.
        var same = row["name"] is null ? null : J.Rows(rows).FirstOrDefault(r =>
            new[] { "name", "sourceId", "parentId", "optionGroupId" }.All(k => J.Eq(r[k], row[k])));
        if (same is not null)
        {
            Merge(same, row);
            return Ok(Out(t, same));
        }
        var created = new JsonObject(J.CI) { ["id"] = _nextId++ };
        Merge(created, row);
        rows.Add(created);
        return Ok(Out(t, created));
    }

    private IResult Update(string xs, int id, JsonObject body)
    {
        var t = Table(xs);
        if (Find(t, id) is not { } row) return Fail("Kayit bulunamadi");
        Merge(row, Camel(body));
        return Ok(Out(t, row));
    }

    private IResult Remove(string xs, int id)
    {
        var t = Table(xs);
        if (Find(t, id) is not { } row) return Fail("Kayit bulunamadi");
        _db[t]!.AsArray().Remove(row);
        return Ok(Out(t, row));
    }

    /// <summary>ProductList holds one product: creates or updates it, its variants and their option value combinations.</summary>
    private IResult ImportProduct(JsonObject body)
    {
        if (body["productList"] is not JsonArray { Count: 1 } list || list[0] is not JsonObject p)
            return Fail("ProductList tek urun icermeli");
        var products = _db["products"]!.AsArray();
        var product = Find("products", J.Int(p["id"]));
        if (product is null)
        {
            product = new JsonObject { ["id"] = _nextId++ };
            products.Add(product);
        }
        foreach (var (k, v) in Camel(p).Where(x => x.Key is not ("id" or "variants")).ToList())
            product[k] = v?.DeepClone();
        product["productImages"] ??= new JsonArray();
        product["productVariants"] ??= new JsonArray();

        var variants = product["productVariants"]!.AsArray();
        foreach (var v in J.Rows(p["variants"]))
        {
            var vid = J.Int(v["productVariantId"]);
            var variant = J.Rows(variants).FirstOrDefault(x => vid != 0 && J.Int(x["id"]) == vid)
                          ?? J.Rows(variants).FirstOrDefault(x => J.Str(x["barcode"]) == J.Str(v["barcode"]));
            if (variant is null)
            {
                variant = new JsonObject { ["id"] = _nextId++, ["variantCombinations"] = new JsonArray() };
                variants.Add(variant);
            }
            foreach (var (k, val) in Camel(v).Where(x => x.Key is not ("productVariantId" or "productVariantCombinations")).ToList())
                variant[k] = val?.DeepClone();
            variant["sourceId"] = product["sourceId"]?.DeepClone();
            if (v["productVariantCombinations"] is JsonArray optionValueIds)
            {
                var old = J.Rows(variant["variantCombinations"]).ToList();
                variant["variantCombinations"] = new JsonArray(optionValueIds.Select(ov => (JsonNode)new JsonObject
                {
                    ["id"] = J.Int(ov),
                    ["combinationId"] = old.FirstOrDefault(x => J.Int(x["id"]) == J.Int(ov)) is { } kept ? J.Int(kept["combinationId"]) : _nextId++,
                }).ToArray());
            }
        }

        var read = new JsonObject
        {
            ["id"] = product["id"]!.DeepClone(),
            ["product"] = new JsonObject { ["id"] = product["id"]!.DeepClone() },
            ["productVariants"] = new JsonArray(J.Rows(variants).Select(x => (JsonNode)new JsonObject
            {
                ["id"] = x["id"]!.DeepClone(),
                ["barcode"] = x["barcode"]?.DeepClone(),
                ["variantCombinations"] = x["variantCombinations"]?.DeepClone(),
            }).ToArray()),
        };
        return Ok(new JsonArray(read));
    }

    /// <summary>Keeps each picture on the product (matched by LocaleFileName) and answers with its stored name, path and size.</summary>
    private IResult ImportImages(JsonObject body)
    {
        var productId = J.Int(body["id"]);
        if (Find("products", productId) is not { } product) return Fail("Urun bulunamadi");
        var images = (JsonArray)(product["productImages"] ??= new JsonArray());
        var answer = new JsonArray();
        foreach (var img in J.Rows(body["images"]))
        {
            var localName = J.Str(img["localeFileName"]) ?? Path.GetFileName(J.Str(img["filePath"]) ?? "");
            var row = J.Rows(images).FirstOrDefault(x => J.Str(x["localeFileName"]) == localName);
            if (row is null)
            {
                row = new JsonObject { ["id"] = _nextId++ };
                images.Add(row);
            }
            var id = J.Int(row["id"]);
            var file = new FileInfo(J.Str(img["filePath"]) ?? "");
            row["fileName"] = $"{productId}-{id}{Path.GetExtension(localName)}";
            row["filePath"] = $"/uploads/products/{productId}/";
            row["fileSize"] = file.Exists ? file.Length : (long)J.Int(img["localeFileSize"]);
            row["localeFileName"] = localName;
            row["localeFilePath"] = img["localeFilePath"]?.DeepClone();
            row["localeFileSize"] = img["localeFileSize"]?.DeepClone();
            row["sortOrder"] = J.Int(img["sortOrder"]);
            row["isCover"] = img["isCover"]?.DeepClone() ?? false;
            var item = (JsonObject)row.DeepClone();
            item["originalName"] = localName;
            answer.Add(item);
        }
        return Ok(new JsonObject { ["id"] = productId, ["images"] = answer });
    }

    /// <summary>The row as answered: references expanded, option groups with their values.</summary>
    private JsonNode Out(string table, JsonObject row)
    {
        var o = (JsonObject)Expand(row)!;
        if (table == "optionGroups")
            o["optionValues"] = new JsonArray(J.Rows(_db["optionValues"])
                .Where(v => J.Int(v["optionGroupId"]) == J.Int(row["id"])).Select(v => Expand(v)).ToArray());
        return o;
    }

    private JsonNode? Expand(JsonNode? n)
    {
        if (n is JsonArray a) return new JsonArray(a.Select(Expand).ToArray());
        if (n is not JsonObject o) return n?.DeepClone();
        var r = new JsonObject();
        foreach (var (k, v) in o)
        {
            r[k] = Expand(v);
            var name = k.Length > 2 && k.EndsWith("Id") ? k[..^2] : null;
            var reference = name is null ? null : Refs.FirstOrDefault(x => name.EndsWith(x.Key, StringComparison.OrdinalIgnoreCase)).Value;
            if (reference is not null && !o.ContainsKey(name!))
                r[name!] = Find(reference, J.Int(v)) is { } target ? Expand(target) : null;
        }
        return r;
    }

    /// <summary>A copy with camelCase member names, as the store keeps its rows.</summary>
    private static JsonObject Camel(JsonObject o) => (JsonObject)CamelNode(o)!;

    private static JsonNode? CamelNode(JsonNode? n) => n switch
    {
        JsonObject o => new JsonObject(o.Select(p => KeyValuePair.Create(char.ToLowerInvariant(p.Key[0]) + p.Key[1..], CamelNode(p.Value))), J.CI),
        JsonArray a => new JsonArray(a.Select(CamelNode).ToArray()),
        _ => n?.DeepClone(),
    };

    private static void Merge(JsonObject row, JsonObject changes)
    {
        foreach (var (k, v) in changes.Where(x => x.Key != "id").ToList())
            row[k] = v?.DeepClone();
    }

    private static int MaxId(JsonNode? n) => n switch
    {
        JsonObject o => o.Select(p => p.Key is "id" or "combinationId" ? J.Int(p.Value) : MaxId(p.Value)).DefaultIfEmpty(0).Max(),
        JsonArray a => a.Select(MaxId).DefaultIfEmpty(0).Max(),
        _ => 0,
    };
}
