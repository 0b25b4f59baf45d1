using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Tests;

/// <summary>Categories, manufacturers, suppliers and option groups, each run Sync, Import, Export as the worker runs them.</summary>
public class CatalogTests : SyncTestBase
{
    /// <summary>
    /// Two local trees. Giyim/Tişört match store rows by name, so Sync links them. Ayakkabı/Bot
    /// exist only locally, so Export creates them in the store. Rows that exist only in the store
    /// arrive locally through Import.
    /// </summary>
    [Fact]
    public async Task CategoriesAreLinkedImportedAndExportedWithTheStore()
    {
        var source = await ImportSources();
        var giyim = await Add(new Category { Name = "Giyim", SourceId = source });
        var tisort = await Add(new Category { Name = "Tişört", ParentId = giyim.Id, SourceId = source });
        var ayakkabi = await Add(new Category { Name = "Ayakkabı", SourceId = source });
        var bot = await Add(new Category { Name = "Bot", ParentId = ayakkabi.Id, SourceId = source });

        var service = Get<ICategoryService>();
        await service.SyncAsync();
        await service.ImportAsync();
        await service.ExportAsync();

        NewScope();
        var rows = await Db.Categories.Include(x => x.Parent).ToDictionaryAsync(x => x.Id);
        // Sync linked the name-matched parent and child to store ids 1 and 2.
        Assert.Equal((1, 2), (rows[giyim.Id].DordaViaId, rows[tisort.Id].DordaViaId));
        // Seven rows: the four added locally plus three store-only rows brought in by Import,
        // including the Aksesuar parent of store row 5.
        Assert.Equal(7, rows.Count);
        var pantolon = rows.Values.Single(x => x.DordaViaId == 3);
        // Import resolves an imported row's store parentId to the local key of the already linked
        // Giyim row.
        Assert.Equal(("Pantolon", giyim.Id), (pantolon.Name, pantolon.ParentId));
        Assert.Equal("Aksesuar", rows.Values.Single(x => x.DordaViaId == 5).Parent!.Name);

        var storeAyakkabi = StoreRow("categories", r => (string?)r["name"] == "Ayakkabı");
        var storeBot = StoreRow("categories", r => (string?)r["name"] == "Bot");
        // Export writes each new store id back to the local row's DordaViaId.
        Assert.Equal((int)storeAyakkabi["id"]!, rows[ayakkabi.Id].DordaViaId);
        Assert.Equal((int)storeBot["id"]!, rows[bot.Id].DordaViaId);
        // The child's parentId is the store id its parent received in the same export. The
        // sourceId sent is the store id of the source (1), not the local key.
        Assert.Equal((int)storeAyakkabi["id"]!, (int?)storeBot["parentId"]);
        Assert.Equal(1, (int?)storeBot["sourceId"]);
        // A successful export clears IsDirty on every row, including rows that were only linked or
        // imported.
        Assert.All(rows.Values, x => Assert.False(x.IsDirty));
    }

    /// <summary>
    /// Runs the same export twice: first against a store that refuses creates, then against the
    /// restored table. This checks that failed rows stay pending and that a parent and its child
    /// can both be created in one run.
    /// </summary>
    [Fact]
    public async Task CategoryExportLeavesRefusedRowsDirtyAndSendsAChildRightAfterItsParent()
    {
        var source = await ImportSources();
        var root = await Add(new Category { Name = "Ayakkabı", SourceId = source });
        var child = await Add(new Category { Name = "Bot", ParentId = root.Id, SourceId = source });
        JsonNode table;
        // A deep copy of the table is kept, so the table can be put back after the failing export.
        lock (Stubs.Gate) table = Stubs.Store["categories"]!.DeepClone();

        lock (Stubs.Gate) Stubs.Store.Remove("categories"); // the store refuses every create
        await Get<ICategoryService>().ExportAsync();
        NewScope();
        // A refused create leaves the row dirty and unlinked, which is what lets the next export
        // retry it.
        Assert.All(await Db.Categories.ToListAsync(), x => Assert.True(x.IsDirty && x.DordaViaId == null));

        lock (Stubs.Gate) Stubs.Store["categories"] = table;
        await Get<ICategoryService>().ExportAsync();
        NewScope();
        var storeRoot = StoreRow("categories", r => (string?)r["name"] == "Ayakkabı");
        var storeChild = StoreRow("categories", r => (string?)r["name"] == "Bot");
        // The child's parentId matches its parent's new store id. So the parent was created, and
        // its id known, before the child was sent.
        Assert.Equal((int)storeRoot["id"]!, (int?)storeChild["parentId"]);
        Assert.Equal((int)storeChild["id"]!, (await Db.Categories.SingleAsync(x => x.Id == child.Id)).DordaViaId);
        Assert.False((await Db.Categories.SingleAsync(x => x.Id == child.Id)).IsDirty);
    }

    /// <summary>
    /// Anadolu Deri links by name to store row 2. Store row 1 (Marmara Tekstil) is imported. Yeni
    /// Marka is created in the store together with its ErpId.
    /// </summary>
    [Fact]
    public async Task ManufacturersAreLinkedImportedAndExportedWithTheStore()
    {
        var source = await ImportSources();
        var local = await Add(new Manufacturer { Name = "Anadolu Deri", SourceId = source });
        var added = await Add(new Manufacturer { Name = "Yeni Marka", SourceId = source, ErpId = "YM" });

        var service = Get<IManufacturerService>();
        await service.SyncAsync();
        await service.ImportAsync();
        await service.ExportAsync();

        NewScope();
        var rows = await Db.Manufacturers.ToDictionaryAsync(x => x.Id);
        // Three rows: the two added locally plus the one imported store row.
        Assert.Equal(3, rows.Count);
        Assert.Equal(2, rows[local.Id].DordaViaId);
        Assert.Equal("Marmara Tekstil", rows.Values.Single(x => x.DordaViaId == 1).Name);
        var stored = StoreRow("manufacturers", r => (string?)r["name"] == "Yeni Marka");
        Assert.Equal(((int)stored["id"]!, false), (rows[added.Id].DordaViaId, rows[added.Id].IsDirty));
        // The created store row carries the source's store id and the local ErpId unchanged.
        Assert.Equal((1, "YM"), ((int?)stored["sourceId"], (string?)stored["erpId"]));
    }

    /// <summary>
    /// Same flow as manufacturers, with the roles of the store rows reversed: Ege Toptan links to
    /// store row 1 and store row 2 (Başkent Dağıtım) is imported.
    /// </summary>
    [Fact]
    public async Task SuppliersAreLinkedImportedAndExportedWithTheStore()
    {
        var source = await ImportSources();
        var local = await Add(new Supplier { Name = "Ege Toptan", SourceId = source });
        var added = await Add(new Supplier { Name = "Yeni Tedarikçi", SourceId = source, ErpId = "YT" });

        var service = Get<ISupplierService>();
        await service.SyncAsync();
        await service.ImportAsync();
        await service.ExportAsync();

        NewScope();
        var rows = await Db.Suppliers.ToDictionaryAsync(x => x.Id);
        Assert.Equal(3, rows.Count);
        Assert.Equal(1, rows[local.Id].DordaViaId);
        Assert.Equal("Başkent Dağıtım", rows.Values.Single(x => x.DordaViaId == 2).Name);
        var stored = StoreRow("suppliers", r => (string?)r["name"] == "Yeni Tedarikçi");
        Assert.Equal(((int)stored["id"]!, false), (rows[added.Id].DordaViaId, rows[added.Id].IsDirty));
        Assert.Equal((1, "YT"), ((int?)stored["sourceId"], (string?)stored["erpId"]));
    }

    /// <summary>
    /// Groups and their values go through one service. Renk and Kırmızı link by name. A second Renk
    /// value and the whole Beden group with its values are imported. Materyal, Pamuk and Yeşil are
    /// exported.
    /// </summary>
    [Fact]
    public async Task OptionGroupsAndValuesAreLinkedImportedAndExportedWithTheStore()
    {
        var source = await ImportSources();
        var renk = await Add(new OptionGroup { Name = "Renk", IsColor = true, SourceId = source });
        var kirmizi = await Add(new OptionValue { Name = "Kırmızı", OptionGroupId = renk.Id, SourceId = source });
        var yesil = await Add(new OptionValue { Name = "Yeşil", OptionGroupId = renk.Id, SourceId = source });
        var materyal = await Add(new OptionGroup { Name = "Materyal", SourceId = source });
        var pamuk = await Add(new OptionValue { Name = "Pamuk", OptionGroupId = materyal.Id, SourceId = source });

        var service = Get<IOptionGroupService>();
        await service.SyncAsync();
        await service.ImportAsync();
        await service.ExportAsync();

        NewScope();
        var groups = await Db.OptionGroups.ToDictionaryAsync(x => x.Id);
        var values = await Db.OptionValues.ToDictionaryAsync(x => x.Id);
        // Three groups are expected: Renk, Materyal and imported Beden. Seven values are expected:
        // the three local ones, the imported second Renk value, and L, M and S.
        Assert.Equal((3, 7), (groups.Count, values.Count));
        Assert.Equal((1, 1), (groups[renk.Id].DordaViaId, values[kirmizi.Id].DordaViaId));
        Assert.Equal(renk.Id, values.Values.Single(x => x.DordaViaId == 2).OptionGroupId);
        var beden = groups.Values.Single(x => x.DordaViaId == 2);
        // The names are sorted before comparing, so the check does not depend on insert order.
        Assert.Equal(["L", "M", "S"], values.Values.Where(x => x.OptionGroupId == beden.Id).Select(x => x.Name).Order());

        var storeMateryal = StoreRow("optionGroups", r => (string?)r["name"] == "Materyal");
        var storePamuk = StoreRow("optionValues", r => (string?)r["name"] == "Pamuk");
        var storeYesil = StoreRow("optionValues", r => (string?)r["name"] == "Yeşil");
        Assert.Equal((int)storeMateryal["id"]!, groups[materyal.Id].DordaViaId);
        Assert.Equal((int)storeMateryal["id"]!, (int?)storePamuk["optionGroupId"]);
        // Yeşil is created under Renk's existing store id 1. Pamuk is created under the id
        // Materyal received in the same export.
        Assert.Equal(1, (int?)storeYesil["optionGroupId"]);
        Assert.Equal(((int)storePamuk["id"]!, (int)storeYesil["id"]!), (values[pamuk.Id].DordaViaId, values[yesil.Id].DordaViaId));
        Assert.All(values.Values, x => Assert.False(x.IsDirty));
    }

    /// <summary>
    /// Links must be one to one, in both directions. One store name matches two store rows (ids 2
    /// and 100). Another name matches two local rows.
    /// </summary>
    [Fact]
    public async Task SyncLinksEachLocalRowToOneStoreRowByName()
    {
        var source = await ImportSources();
        lock (Stubs.Gate) // a second store row with the same name as row 2
            Stubs.Store["manufacturers"]!.AsArray().Add(new JsonObject { ["id"] = 100, ["name"] = "Anadolu Deri", ["sourceId"] = 1 });
        var anadolu = await Add(new Manufacturer { Name = "Anadolu Deri", SourceId = source });
        var marmara1 = await Add(new Manufacturer { Name = "Marmara Tekstil", SourceId = source });
        var marmara2 = await Add(new Manufacturer { Name = "Marmara Tekstil", SourceId = source });

        await Get<IManufacturerService>().SyncAsync();

        NewScope();
        var rows = await Db.Manufacturers.ToDictionaryAsync(x => x.Id);
        // Of the two same-named store rows, the local Anadolu Deri is expected on id 2.
        Assert.Equal(2, rows[anadolu.Id].DordaViaId);
        // Only one of the two local Marmara Tekstil rows takes store row 1, and the other stays
        // unlinked. Descending order puts null last, so the check holds whichever local row was
        // linked.
        Assert.Equal([1, null], new[] { rows[marmara1.Id].DordaViaId, rows[marmara2.Id].DordaViaId }.OrderByDescending(x => x));
    }

    [Fact]
    public async Task ExportUpdatesRowsLinkedAlreadyInsteadOfCreatingThemAgain()
    {
        // ExecuteUpdateAsync changes the rows directly in the database, without loading them as
        // entities.
        await ImportCatalog();
        // Linked rows renamed here and marked dirty: categories 1 and its child 2, and row 1 of each other kind.
        await Db.Categories.Where(x => x.DordaViaId <= 2).ExecuteUpdateAsync(s => s.SetProperty(x => x.Name, x => x.Name + " Yeni").SetProperty(x => x.IsDirty, true));
        await Db.Manufacturers.Where(x => x.DordaViaId == 1).ExecuteUpdateAsync(s => s.SetProperty(x => x.Name, x => x.Name + " Yeni").SetProperty(x => x.IsDirty, true));
        await Db.Suppliers.Where(x => x.DordaViaId == 1).ExecuteUpdateAsync(s => s.SetProperty(x => x.Name, x => x.Name + " Yeni").SetProperty(x => x.IsDirty, true));
        await Db.OptionGroups.Where(x => x.DordaViaId == 1).ExecuteUpdateAsync(s => s.SetProperty(x => x.Name, x => x.Name + " Yeni").SetProperty(x => x.IsDirty, true));
        await Db.OptionValues.Where(x => x.DordaViaId == 1).ExecuteUpdateAsync(s => s.SetProperty(x => x.Name, x => x.Name + " Yeni").SetProperty(x => x.IsDirty, true));
        // Per-table store row counts are taken before export. Exporting rows that are already
        // linked must leave these counts unchanged.
        string[] tables = ["categories", "manufacturers", "suppliers", "optionGroups", "optionValues"];
        var counts = tables.Select(t => StoreRows(t).Count).ToList();
        NewScope();

        await Get<ICategoryService>().ExportAsync();
        await Get<IManufacturerService>().ExportAsync();
        await Get<ISupplierService>().ExportAsync();
        // No option value service is called, so the option group export must also send values; the
        // optionValues checks below depend on it.
        await Get<IOptionGroupService>().ExportAsync();

        NewScope();
        Assert.Equal(counts, tables.Select(t => StoreRows(t).Count));
        // Each table's row 1 now carries the local name. Row 2 of categories, the linked child,
        // was updated as well.
        Assert.All(tables, t => Assert.EndsWith(" Yeni", (string?)StoreRow(t, r => (int)r["id"]! == 1)["name"]));
        Assert.Equal("Tişört Yeni", (string?)StoreRow("categories", r => (int)r["id"]! == 2)["name"]);
        Assert.Equal(["Giyim Yeni", "Tişört Yeni"], await Db.Categories.Where(x => x.DordaViaId <= 2).OrderBy(x => x.DordaViaId).Select(x => x.Name).ToListAsync());
        var supplier = await Db.Suppliers.SingleAsync(x => x.DordaViaId == 1);
        // Local names keep the suffix, and the update clears IsDirty just as a create does.
        Assert.Equal(("Ege Toptan Yeni", false), (supplier.Name, supplier.IsDirty));
        Assert.Equal("Kırmızı Yeni", (await Db.OptionValues.SingleAsync(x => x.DordaViaId == 1)).Name);
    }

    /// <summary>
    /// After a full import every store row is linked. The unlinked local copies added by name must
    /// therefore stay unlinked when Sync runs.
    /// </summary>
    [Fact]
    public async Task SyncLinksNoStoreRowThatIsLinkedAlreadyToASecondLocalRow()
    {
        var source = await ImportCatalog();
        var giyim = await Db.Categories.SingleAsync(x => x.DordaViaId == 1);
        var renk = await Db.OptionGroups.SingleAsync(x => x.DordaViaId == 1);
        // Unlinked copies of linked rows, by name.
        await Add(new Category { Name = "Giyim", SourceId = source });
        await Add(new Category { Name = "Tişört", ParentId = giyim.Id, SourceId = source });
        await Add(new Manufacturer { Name = "Marmara Tekstil", SourceId = source });
        await Add(new Supplier { Name = "Ege Toptan", SourceId = source });
        await Add(new OptionGroup { Name = "Renk", SourceId = source });
        await Add(new OptionValue { Name = "Kırmızı", OptionGroupId = renk.Id, SourceId = source });

        await Get<ICategoryService>().SyncAsync();
        await Get<IManufacturerService>().SyncAsync();
        await Get<ISupplierService>().SyncAsync();
        await Get<IOptionGroupService>().SyncAsync();

        NewScope();
        // The linked counts stay at the import results: 5 categories, 2 manufacturers, 2
        // suppliers, 2 groups and 5 values. None of the copies took a store row.
        Assert.Equal((5, 2, 2), (await Db.Categories.CountAsync(x => x.DordaViaId != null),
            await Db.Manufacturers.CountAsync(x => x.DordaViaId != null), await Db.Suppliers.CountAsync(x => x.DordaViaId != null)));
        Assert.Equal((2, 5), (await Db.OptionGroups.CountAsync(x => x.DordaViaId != null), await Db.OptionValues.CountAsync(x => x.DordaViaId != null)));
    }

    /// <summary>
    /// Imports sources and then every catalog kind, leaving each store row linked locally. It
    /// returns the local key of the source.
    /// </summary>
    private async Task<int> ImportCatalog()
    {
        var source = await ImportSources();
        await Get<ICategoryService>().ImportAsync();
        await Get<IManufacturerService>().ImportAsync();
        await Get<ISupplierService>().ImportAsync();
        await Get<IOptionGroupService>().ImportAsync();
        return source;
    }

    private List<JsonObject> StoreRows(string table)
    {
        lock (Stubs.Gate)
            return Stubs.Store[table]!.AsArray().OfType<JsonObject>().ToList();
    }

    /// <summary>
    /// Returns the local key of the source whose store id is 1. Single throws if the import did not
    /// produce exactly that one row.
    /// </summary>
    private async Task<int> ImportSources()
    {
        await Get<ISourceService>().ImportAsync();
        return (await Db.Sources.SingleAsync(x => x.DordaViaId == 1)).Id;
    }

    /// <summary>
    /// Saves at once, so that the generated Id can be used as ParentId or OptionGroupId by the next
    /// row.
    /// </summary>
    private async Task<T> Add<T>(T entity) where T : class
    {
        Db.Add(entity);
        await Db.SaveChangesAsync();
        return entity;
    }

    private JsonObject StoreRow(string table, Func<JsonObject, bool> match)
    {
        lock (Stubs.Gate)
            return (JsonObject)Stubs.Store[table]!.AsArray().OfType<JsonObject>().Single(match).DeepClone();
    }
}
