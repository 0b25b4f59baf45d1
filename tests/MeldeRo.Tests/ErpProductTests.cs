/*
 * Exercises the ERP clients' product, picture and location pulls against a store filled by
 * ImportStoreAsync, then calls NewScope and reads the results back through Db. Stub data is edited
 * only inside Change, which holds Stubs.Gate, and each pull goes through the client the factory
 * resolves for a display name. Pictures are compared as sorted tuples built by ImagesAsync. Later
 * tests show that a missing or switched-off config pulls nothing, that variants missing from the
 * ERP lose their stock, and which names the factory accepts.
 */
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.Erp;
using MeldeRo.Infrastructure.Vendor.Erp.Mikro;
using MeldeRo.Infrastructure.Vendor.Erp.NebimV3;
using MeldeRo.Infrastructure.Vendor.Erp.Netsis;

namespace MeldeRo.Tests;

public class ErpProductTests : ImportedStoreTestBase
{
    /// <summary>
    /// Loads every product image with its product and flattens it to model, local file name, sort
    /// order, cover flag, local path and store id. Ordering runs in memory by model, then by file
    /// name with ordinal comparison, so expected lists must follow that order. For example,
    /// "TS-100-1.png" sorts before "TS-100.png" because '-' comes before '.'.
    /// </summary>
    private async Task<List<(string Model, string Name, int Sort, bool Cover, string Path, int? StoreId)>> ImagesAsync() =>
        (await Db.ProductImages.Include(i => i.Product).ToListAsync())
        .Select(i => (i.Product.Model, i.LocaleFileName, i.SortOrder, i.IsCover, i.LocaleFilePath, i.DordaViaId))
        .OrderBy(i => i.Model).ThenBy(i => i.LocaleFileName, StringComparer.Ordinal).ToList();

    [Fact]
    public async Task Netsis_PullProductsAsync_CreatesOrTakesOverProductsByModelAndVariantsByBarcode()
    {
        await ImportStoreAsync();
        // A level 3 category under a blank level 2 is not used.
        Change(() => Stubs.Netsis["sp_DordaViaProducts"]!.AsArray().Single(r => (string?)r!["Model"] == "KP-300")!["Category3Text"] = "Mutfak");

        // The pull runs after the edit, so the KP-300 row carries a level 3 text; the later check
        // for a Mutfak category shows that text was dropped.
        await Erp("Netsis").PullProductsAsync();
        NewScope();

        Assert.False(await Db.Categories.AnyAsync(c => c.Name == "Mutfak"));
        // Loads the product graph keyed by model so the assertions can walk it in memory.
        // ToDictionaryAsync throws on a duplicate model, so a copy created by the pull would also
        // fail here.
        var products = await Db.Products.Include(p => p.Source).Include(p => p.Tax).Include(p => p.Category).ThenInclude(c => c.Parent)
            .Include(p => p.ProductVariants).ThenInclude(v => v.ProductVariantCombinations).ThenInclude(c => c.OptionValue)
            .ToDictionaryAsync(p => p.Model);
        // CN-200 and TS-100 exist after ImportStoreAsync alone, as the switched-off config test
        // finds, so KP-300 is the product created by this pull.
        Assert.Equal(["CN-200", "KP-300", "TS-100"], products.Keys.Order());
        // Every product, the taken-over ones included, ends up with the source whose store id is
        // 16.
        Assert.All(products.Values, p => Assert.Equal(16, p.Source.DordaViaId));
        var ts = products["TS-100"];
        // The store import gave TS-100 barcodes 8690000000011 and 8690000000028; 8690000000042 is
        // added by the pull with option values Mavi and S.
        Assert.Equal(["8690000000011", "8690000000028", "8690000000042"], ts.ProductVariants.Select(v => v.Barcode).Order());
        // Keeps store id 1 while taking quantity 30 from the ERP, where the store import had 25.
        var red = ts.ProductVariants.Single(v => v.Barcode == "8690000000011");
        // The store's variant is updated, not copied.
        Assert.Equal((1, 30), (red.DordaViaId, red.Quantity));
        Assert.Equal(["Mavi", "S"], ts.ProductVariants.Single(v => v.Barcode == "8690000000042")
            .ProductVariantCombinations.Select(c => c.OptionValue.Name).Order(StringComparer.Ordinal));
        // The ERP category resolves to the store's category with store id 2, whose parent is
        // Giyim.
        Assert.Equal((2, "Giyim"), (ts.Category.DordaViaId, ts.Category.Parent!.Name));
        Assert.Equal((10m, "Ev & Yaşam", 1), (products["KP-300"].Tax.Rate, products["KP-300"].Category.Name, products["KP-300"].ProductTypeId));
        Assert.Equal(2, ts.ProductTypeId);
        // These counts span all products, so a variant or option value duplicated by the pull
        // would show up here.
        Assert.Equal(5, await Db.ProductVariants.CountAsync());
        Assert.Equal(5, await Db.OptionValues.CountAsync());
    }

    [Fact]
    public async Task NebimV3_PullProductsAsync_CreatesProductsAndTakesPicturesFromFileAndFolder()
    {
        await ImportStoreAsync();

        await Erp("Nebim V3").PullProductsAsync();
        NewScope();

        // GM-400 comes from Nebim V3 and gets the source with store id 3, not the 16 of the Netsis
        // pull.
        Assert.Equal(3, await Db.Products.Where(p => p.Model == "GM-400").Select(p => p.Source.DordaViaId).SingleAsync());
        var images = Path.Combine(Stubs.DataDir, "images");
        // The expected rows follow ImagesAsync's ordering. GM-400's cover lies directly in the
        // images folder. TS-100's numbered files come from a subfolder named after the model, with
        // sort orders matching their suffixes. Pictures added by the pull have no store id.
        Assert.Equal(
        [
            ("GM-400", "GM-400.png", 0, true, images, null),
            ("TS-100", "TS-100-1.png", 1, false, Path.Combine(images, "TS-100"), null),
            ("TS-100", "TS-100-2.png", 2, false, Path.Combine(images, "TS-100"), null),
            ("TS-100", "TS-100.png", 0, true, "", 1), // from the store; the ERP's cover of the same name is not added again
        ], await ImagesAsync());
    }

    [Fact]
    public async Task NebimV3_ImageModes_OneAddsNoPicturesThreeReadsTheResimlerFolder()
    {
        await ImportStoreAsync();
        // Mode 1 is set before the first pull. Afterwards only the TS-100 cover from the store
        // import exists as an image, even though GM-400 itself was created.
        Change(() => Stubs.Store["nebimV3"]!["imageProcessMode"] = 1);
        await Erp("Nebim V3").PullProductsAsync();
        NewScope();
        Assert.True(await Db.Products.AnyAsync(p => p.Model == "GM-400"));
        Assert.Equal(1, await Db.ProductImages.CountAsync());

        // Mode 3 reads a resimler folder under the run's base directory rather than the stub data
        // folder, so the folder is created there and the GM-400 picture is copied into it under
        // two names.
        var dir = Path.Combine(AppContext.BaseDirectory, "resimler");
        Directory.CreateDirectory(dir);
        var files = new[] { "GM-400.jpg", "GM-400-1.png" }.Select(n => Path.Combine(dir, n)).ToList();
        // The copies are deleted in finally so that a failing pull leaves no files behind for a
        // later run to pick up; the directory itself stays.
        try
        {
            files.ForEach(f => File.Copy(Path.Combine(Stubs.DataDir, "images", "GM-400.png"), f, true));
            Change(() => Stubs.Store["nebimV3"]!["imageProcessMode"] = 3);
            await Erp("Nebim V3").PullProductsAsync();
            NewScope();
        }
        finally
        {
            files.ForEach(File.Delete);
        }

        // The unsuffixed .jpg becomes the cover with sort order 0 and the -1 file gets 1, both
        // with the resimler path. Ordinal order puts GM-400-1.png before GM-400.jpg.
        Assert.Equal([("GM-400", "GM-400-1.png", 1, false, dir, null), ("GM-400", "GM-400.jpg", 0, true, dir, null)],
            (await ImagesAsync()).Where(i => i.Model == "GM-400"));
    }

    [Fact]
    public async Task ProductImageService_ExportAsync_SendsPendingPicturesOfStoreProducts()
    {
        await ImportStoreAsync();
        await Erp("Nebim V3").PullProductsAsync();
        NewScope();

        // Runs after the Nebim pull, so GM-400's picture and TS-100's folder pictures exist
        // locally and are waiting to be sent.
        await Get<IProductImageService>().ExportAsync();
        NewScope();

        // Reads store product 1's picture names under Stubs.Gate. The sorted list holds the
        // store's own cover plus the two pictures just sent.
        var stored = Read(() => Row(Stubs.Store["products"], 1)["productImages"]!.AsArray()
            .Select(i => (string?)i!["localeFileName"]).Order(StringComparer.Ordinal).ToList());
        Assert.Equal(["TS-100-1.png", "TS-100-2.png", "TS-100.png"], stored);
        var images = await Db.ProductImages.Include(i => i.Product).ToListAsync();
        // After export, each TS-100 picture has a store id, is no longer dirty and has a file name
        // with the 1- prefix.
        Assert.All(images.Where(i => i.Product.Model == "TS-100"), i =>
        {
            Assert.NotNull(i.DordaViaId);
            Assert.False(i.IsDirty);
            Assert.StartsWith("1-", i.FileName);
        });
        // GM-400 has no store id yet, so its picture waits for a later export.
        Assert.Null(images.Single(i => i.Product.Model == "GM-400").DordaViaId);
    }

    [Fact]
    public async Task Netsis_PullLocationsAsync_PutsErpCodesOnCountriesCitiesAndDistricts()
    {
        // Only countries are imported, because the location pull needs no catalogue.
        await Get<ICountryService>().ImportAsync();

        await Erp("Netsis").PullLocationsAsync();
        NewScope();

        var districts = await Db.Districts.Include(d => d.City).ThenInclude(c => c.Country).ToListAsync();
        // All five districts receive ERP codes. Kadıköy shows that the district, city and country
        // levels each carry their own code.
        Assert.Equal(["0601", "0602", "3401", "3402", "3501"], districts.Select(d => d.ErpCode).Order());
        var kadikoy = districts.Single(d => d.Name == "Kadıköy");
        Assert.Equal(("3401", "34", "TR"), (kadikoy.ErpCode, kadikoy.City.ErpCode, kadikoy.City.Country.ErpCode));
    }

    [Fact]
    public async Task SwitchedOffOrUnreadableErpConfig_PullsNothing()
    {
        await ImportStoreAsync();
        // Keeps a reference to the Netsis config node so it can be removed and later put back with
        // changed flags.
        var netsis = Read(() => Stubs.Store["netsis"]!);
        async Task PullAllAsync()
        {
            await Erp("Netsis").PullProductsAsync();
            await Erp("Netsis").PullLocationsAsync();
            await Erp("Nebim V3").PullProductsAsync();
        }

        // There are three rounds: first the Netsis config is missing and Nebim is off, then Netsis
        // is present with status false, then status is true with productSync false.
        Change(() => { Stubs.Store.Remove("netsis"); Stubs.Store["nebimV3"]!["status"] = false; });
        await PullAllAsync();
        Change(() => { netsis["status"] = false; Stubs.Store["netsis"] = netsis; });
        await PullAllAsync();
        Change(() => { netsis["status"] = true; netsis["productSync"] = false; });
        await PullAllAsync();
        NewScope();

        // Only the store import's products remain, and 8690000000011 keeps its imported 25 rather
        // than the ERP's 30. The country still has no ERP code, even after the round with status
        // true and productSync false.
        Assert.Equal(["CN-200", "TS-100"], await Db.Products.Select(p => p.Model).OrderBy(m => m).ToListAsync());
        Assert.Equal(25, await Db.ProductVariants.Where(v => v.Barcode == "8690000000011").Select(v => v.Quantity).SingleAsync());
        Assert.Null(await Db.Countries.Select(c => c.ErpCode).SingleAsync());

        // Turning productSync back on is enough for the Netsis pull to create KP-300, so the
        // earlier rounds were held back by the switches and not by the data.
        Change(() => netsis["productSync"] = true);
        await Erp("Netsis").PullProductsAsync();
        NewScope();
        Assert.True(await Db.Products.AnyAsync(p => p.Model == "KP-300"));
    }

    [Fact]
    public async Task Netsis_PullProductsAsync_ZeroesTheStockOfVariantsNoLongerListed()
    {
        await ImportStoreAsync();
        await Erp("Netsis").PullProductsAsync();
        Change(() =>
        {
            var rows = Stubs.Netsis["sp_DordaViaProducts"]!.AsArray();
            // KP-300 leaves the ERP rows after the first pull, so its variant 8690000000059 exists
            // locally but is no longer listed.
            rows.Remove(rows.Single(r => (string?)r!["Model"] == "KP-300"));
        });
        NewScope();

        await Erp("Netsis").PullProductsAsync();
        NewScope();

        var quantities = await Db.ProductVariants.ToDictionaryAsync(v => v.Barcode, v => v.Quantity);
        // The unlisted variant drops to 0, while a listed one keeps the ERP quantity of 30.
        Assert.Equal((0, 30), (quantities["8690000000059"], quantities["8690000000011"]));
    }

    [Fact]
    public void ErpClientFactory_ResolvesEachClientByName()
    {
        var factory = Get<IErpClientFactory>();
        // Clients are resolved by display name, including the space in "Nebim V3".
        Assert.IsType<NetsisErpClient>(factory.Create("Netsis"));
        Assert.IsType<NebimV3ErpClient>(factory.Create("Nebim V3"));
        Assert.IsType<MikroErpClient>(factory.Create("Mikro"));
    }

    [Fact]
    public void ErpClientFactory_UnknownNameThrows()
    {
        var factory = Get<IErpClientFactory>();
        // An unknown name throws NotSupportedException rather than returning null.
        Assert.Throws<NotSupportedException>(() => factory.Create("SAP"));
        // The HttpClient registration name is not a client name.
        Assert.Throws<NotSupportedException>(() => factory.Create("NebimV3"));
    }
}
