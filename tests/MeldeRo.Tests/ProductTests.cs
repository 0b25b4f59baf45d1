/*
 * Covers product import, sync and export against Stubs.Store. ImportCatalog fills the lookups that
 * products depend on, NewProduct builds an unlinked local product, and AddOrder writes local
 * orders whose lines reduce stock on export. Sync must link local rows to store rows by model,
 * barcode or stock code, without taking a store row already linked to another local row. Export
 * must send new products, write the store ids back, and send stock minus the units on orders that
 * have no ERP code.
 */
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Tests;

/// <summary>
/// Derives from SyncTestBase rather than ImportedStoreTestBase, so each test imports only the
/// lookups it needs.
/// </summary>
public class ProductTests : SyncTestBase
{
    [Fact]
    public async Task ImportBringsProductsVariantsCombinationsAndImagesWithTheirLinks()
    {
        await ImportCatalog();

        await Get<IProductService>().ImportAsync();

        NewScope();
        Assert.Equal(2, await Db.Products.CountAsync());
        var p = await Db.Products.Include(x => x.Tax).Include(x => x.Category).Include(x => x.Manufacturer).Include(x => x.Supplier)
            .Include(x => x.CurrencyType).Include(x => x.ProductImages).SingleAsync(x => x.DordaViaId == 1);
        // Product 1 is linked by store id to tax 3, category 2 and manufacturer, supplier and
        // currency type 1.
        Assert.Equal(("TS-100", 3, 2, 1, 1, 1), (p.Model, p.Tax.DordaViaId, p.Category.DordaViaId, p.Manufacturer.DordaViaId,
            p.Supplier.DordaViaId, p.CurrencyType.DordaViaId));
        Assert.Equal("TS-100.png", Assert.Single(p.ProductImages).LocaleFileName);
        var variants = await Db.ProductVariants.Include(x => x.ProductVariantCombinations).ThenInclude(x => x.OptionValue)
            .Where(x => x.ProductId == p.Id).OrderBy(x => x.DordaViaId).ToListAsync();
        // Ordered by store id, the variants carry their barcodes and the store's quantities.
        Assert.Equal([("8690000000011", 25), ("8690000000028", 12)], variants.Select(v => (v.Barcode, v.Quantity)));
        // Variant 1 has combinations 1 and 2, linking option values 1 and 4.
        Assert.Equal([(1, 1), (2, 4)], variants[0].ProductVariantCombinations
            .Select(c => (c.DordaViaId!.Value, c.OptionValue.DordaViaId!.Value)).OrderBy(x => x.Item1));
        Assert.Equal(5, await Db.ProductVariantCombinations.CountAsync());
    }

    [Fact]
    public async Task SyncLinksLocalProductByModelAndVariantsByBarcodeOrStockCode()
    {
        await ImportCatalog();
        // The first local variant shares barcode 8690000000011 with store variant 1. The second
        // has a local-only barcode, so it can only match store variant 2 through stock code
        // TS-100-MV-L.
        var product = await NewProduct("TS-100", ("8690000000011", "yerel-1", 3, 1), ("yerel-barkod", "TS-100-MV-L", 3, 2));

        await Get<IProductService>().SyncAsync();

        NewScope();
        // A single product shows that sync linked the local row instead of adding the store's.
        Assert.Equal(1, (await Db.Products.SingleAsync()).DordaViaId);
        var variants = await Db.ProductVariants.Include(x => x.ProductVariantCombinations)
            .Where(x => x.ProductId == product.Id).OrderBy(x => x.Id).ToListAsync();
        Assert.Equal([1, 2], variants.Select(v => v.DordaViaId));
        Assert.Equal(1, Assert.Single(variants[0].ProductVariantCombinations).DordaViaId);
        // Each variant's combination takes the store id that matches its option value: 1 for value
        // 1, and 3 for value 2.
        Assert.Equal(3, Assert.Single(variants[1].ProductVariantCombinations).DordaViaId);
    }

    [Fact]
    public async Task SyncLinksNoStoreRowThatIsLinkedAlreadyToASecondLocalRow()
    {
        await ImportCatalog();
        await Get<IProductService>().ImportAsync();
        NewScope();
        // Unlinked copies of linked rows: the product's model, variant 2's barcode, combination 1, the cover's file name.
        await NewProduct("TS-100");
        // Adds a copy of variant 2's barcode to the linked product, plus a second combination
        // pairing variant 1 with option value 1.
        var linked = await Db.Products.SingleAsync(x => x.DordaViaId == 1);
        Db.ProductVariants.Add(new ProductVariant { ProductId = linked.Id, SourceId = linked.SourceId, Barcode = "8690000000028", IsActive = true });
        Db.ProductVariantCombinations.Add(new ProductVariantCombination
        {
            ProductVariantId = (await Db.ProductVariants.SingleAsync(x => x.DordaViaId == 1)).Id,
            OptionValueId = (await Db.OptionValues.SingleAsync(x => x.DordaViaId == 1)).Id,
        });
        // An unlinked image with the cover's file name and empty paths.
        Db.ProductImages.Add(new ProductImage { ProductId = linked.Id, FileName = "", FilePath = "", LocaleFileName = "TS-100.png", LocaleFileSize = 1 });
        await Db.SaveChangesAsync();

        await Get<IProductService>().SyncAsync();

        NewScope();
        // Only store products 1 and 2 are linked, and the second TS-100 stays unlinked. The linked
        // counts match what the import alone produced.
        Assert.Equal([1, 2], await Db.Products.Where(x => x.DordaViaId != null).Select(x => x.DordaViaId!.Value).OrderBy(x => x).ToListAsync());
        Assert.Equal(3, await Db.ProductVariants.CountAsync(x => x.DordaViaId != null));
        Assert.Equal(5, await Db.ProductVariantCombinations.CountAsync(x => x.DordaViaId != null));
        Assert.Equal(1, await Db.ProductImages.CountAsync(x => x.DordaViaId != null));
    }

    [Fact]
    public async Task ExportSendsANewProductAndTakesBackTheStoreIds()
    {
        await ImportCatalog();
        // One variant with barcode 8690000000099 and quantity 10, tied to option value 2.
        var product = await NewProduct("YN-1", ("8690000000099", "YN-1-MV", 10, 2));

        await Get<IProductService>().ExportAsync();

        NewScope();
        var stored = StoreProduct(r => (string?)r["model"] == "YN-1");
        var storedVariant = (JsonObject)stored["productVariants"]![0]!;
        // The store row receives the local name and the store ids of category, tax and source
        // rather than their local ids.
        Assert.Equal(("Yeni Ürün", 2, 3, 1), ((string?)stored["name"], (int?)stored["categoryId"], (int?)stored["taxId"], (int?)stored["sourceId"]));
        Assert.Equal(("8690000000099", 10, 2), ((string?)storedVariant["barcode"], (int?)storedVariant["quantity"],
            (int?)storedVariant["variantCombinations"]![0]!["id"]));
        var local = await Db.Products.SingleAsync(x => x.Id == product.Id);
        // After export, the local product and its variant hold the new store ids and are no longer
        // dirty; the combination takes the store's combinationId.
        Assert.Equal(((int?)stored["id"], false), (local.DordaViaId, local.IsDirty));
        var variant = await Db.ProductVariants.Include(x => x.ProductVariantCombinations).SingleAsync(x => x.ProductId == product.Id);
        Assert.Equal(((int?)storedVariant["id"], false), (variant.DordaViaId, variant.IsDirty));
        Assert.Equal((int?)storedVariant["variantCombinations"]![0]!["combinationId"], Assert.Single(variant.ProductVariantCombinations).DordaViaId);
    }

    [Fact]
    public async Task ExportReducesStockByUnitsOnOrdersNotYetInTheErp()
    {
        await ImportCatalog();
        await Get<IOrderStatusService>().ImportAsync();
        await Get<IPaymentTypeService>().ImportAsync();
        await Get<ICargoFeeTypeService>().ImportAsync();
        await Get<IProductService>().ImportAsync();
        // Orders with a null, an empty and a real ERP code. The first two count against stock; the
        // one with code S202600000050 does not.
        await AddOrder(null, ("8690000000011", 2), ("8690000000035", 7));
        await AddOrder("", ("8690000000011", 3));
        await AddOrder("S202600000050", ("8690000000011", 4), ("8690000000028", 1));
        // Marks every product dirty so that both store products are exported.
        await Db.Products.ExecuteUpdateAsync(s => s.SetProperty(x => x.IsDirty, true));

        await Get<IProductService>().ExportAsync();

        // Collects barcode and quantity from the variants of store products 1 and 2.
        var quantities = new[] { 1, 2 }.SelectMany(id => StoreProduct(r => (int?)r["id"] == id)["productVariants"]!.AsArray())
            .ToDictionary(v => (string)v!["barcode"]!, v => (int)v!["quantity"]!);
        // 25 - 2 - 3 (the order already in the ERP is not counted); 12 untouched; 5 - 7 is sent as 0
        Assert.Equal(20, quantities["8690000000011"]);
        Assert.Equal(12, quantities["8690000000028"]);
        Assert.Equal(0, quantities["8690000000035"]);
    }

    /// <summary>
    /// Imports the lookups products need, but not the order lookups; tests that need those import
    /// them separately.
    /// </summary>
    private async Task ImportCatalog()
    {
        await Get<ISourceService>().ImportAsync();
        await Get<ITaxService>().ImportAsync();
        await Get<ICurrencyTypeService>().ImportAsync();
        await Get<ICategoryService>().ImportAsync();
        await Get<IManufacturerService>().ImportAsync();
        await Get<ISupplierService>().ImportAsync();
        await Get<IOptionGroupService>().ImportAsync();
    }

    /// <summary>An unlinked local product under the store source, in category 2 with tax 3; each variant gets one option value (by store id).</summary>
    private async Task<Product> NewProduct(string model, params (string Barcode, string StockCode, int Quantity, int OptionValue)[] variants)
    {
        // The source with store id 1, which export sends as sourceId 1.
        var source = await Db.Sources.SingleAsync(x => x.DordaViaId == 1);
        var product = new Product
        {
            Name = "Yeni Ürün", Model = model, SourceId = source.Id, IsActive = true, ProductTypeId = 1,
            CategoryId = (await Db.Categories.SingleAsync(x => x.DordaViaId == 2)).Id,
            TaxId = (await Db.Taxes.SingleAsync(x => x.DordaViaId == 3)).Id,
            ProductVariants = [],
        };
        // Each variant gets exactly one combination, with its option value resolved by store id.
        foreach (var v in variants)
            product.ProductVariants.Add(new ProductVariant
            {
                SourceId = source.Id, Barcode = v.Barcode, StockCode = v.StockCode, Quantity = v.Quantity, IsActive = true,
                ProductVariantCombinations = [new() { OptionValueId = (await Db.OptionValues.SingleAsync(x => x.DordaViaId == v.OptionValue)).Id }],
            });
        Db.Products.Add(product);
        await Db.SaveChangesAsync();
        return product;
    }

    private async Task AddOrder(string? erpCode, params (string Barcode, int Quantity)[] lines)
    {
        // Orders use the source with store id 4, not the products' source.
        var source = await Db.Sources.SingleAsync(x => x.DordaViaId == 4);
        var order = new Order
        {
            No = "T-" + Guid.NewGuid().ToString("N")[..8], SourceId = source.Id, ErpCode = erpCode,
            OrderStatusId = (await Db.OrderStatuses.FirstAsync()).Id, PaymentTypeId = (await Db.PaymentTypes.FirstAsync()).Id,
            CargoFeeTypeId = (await Db.CargoFeeTypes.FirstAsync()).Id,
            Customer = new Customer { SourceId = source.Id, FirstName = "Ayşe", LastName = "Yılmaz", Email = "ayse@example.com" },
            OrderProducts = [],
        };
        foreach (var (barcode, quantity) in lines)
            order.OrderProducts.Add(new OrderProduct
            {
                Barcode = barcode, Quantity = quantity, ProductName = barcode,
                ProductVariantId = (await Db.ProductVariants.SingleAsync(x => x.Barcode == barcode)).Id,
                CurrencyTypeId = (await Db.CurrencyTypes.FirstAsync()).Id,
            });
        Db.Orders.Add(order);
        await Db.SaveChangesAsync();
    }

    private JsonObject StoreProduct(Func<JsonObject, bool> match)
    {
        // The row is deep-cloned under the lock, so callers can read it after Stubs.Gate is
        // released.
        lock (Stubs.Gate)
            return (JsonObject)Stubs.Store["products"]!.AsArray().OfType<JsonObject>().Single(match).DeepClone();
    }
}
