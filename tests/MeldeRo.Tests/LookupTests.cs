/*
 * Covers the store lookup imports: six lookup lists, plus countries with their cities and
 * districts, read from Stubs.Store into Db. The first tests check counts and named values after a
 * single import. A second import after edits must update rows in place by store id, keep their
 * local ids and add new store rows. An import against a stopped store must leave every table as it
 * was, compared through Snapshot.
 */
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Abstractions.Services;

namespace MeldeRo.Tests;

public class LookupTests : ImportedStoreTestBase
{
    [Fact]
    public async Task LookupListsAreImportedFromTheStore()
    {
        await ImportLookupsAsync();

        NewScope();
        // The store ids of all imported sources, in ascending order.
        Assert.Equal([1, 3, 4, 8, 9, 10, 16], await Db.Sources.Select(x => x.DordaViaId).OrderBy(x => x).ToListAsync());
        Assert.Equal(20m, (await Db.Taxes.SingleAsync(x => x.DordaViaId == 3)).Rate);
        Assert.Equal(3, await Db.Taxes.CountAsync());
        Assert.Equal("USD", (await Db.CurrencyTypes.SingleAsync(x => x.DordaViaId == 2)).Code);
        Assert.Equal(3, await Db.CurrencyTypes.CountAsync());
        Assert.Equal("Kargoda", (await Db.OrderStatuses.SingleAsync(x => x.DordaViaId == 3)).Name);
        Assert.Equal(5, await Db.OrderStatuses.CountAsync());
        Assert.Equal("Havale/EFT", (await Db.PaymentTypes.SingleAsync(x => x.DordaViaId == 2)).Name);
        Assert.Equal(3, await Db.PaymentTypes.CountAsync());
        Assert.Equal("Satıcı Öder", (await Db.CargoFeeTypes.SingleAsync(x => x.DordaViaId == 2)).Name);
        Assert.Equal(2, await Db.CargoFeeTypes.CountAsync());
    }

    [Fact]
    public async Task CountriesCitiesAndDistrictsAreImportedWithTheirLinks()
    {
        await Get<ICountryService>().ImportAsync();

        NewScope();
        // SingleAsync also checks that exactly one country was imported.
        var country = await Db.Countries.SingleAsync();
        Assert.Equal((1, "Türkiye", "TR"), (country.DordaViaId, country.Name, country.Iso2));
        Assert.Equal(3, await Db.Cities.CountAsync(x => x.CountryId == country.Id));
        Assert.Equal(5, await Db.Districts.CountAsync());
        // District 3 is linked to the city with store id 6 through the import's city mapping.
        var cankaya = await Db.Districts.Include(x => x.City).SingleAsync(x => x.DordaViaId == 3);
        Assert.Equal(("Çankaya", 6), (cankaya.Name, cankaya.City.DordaViaId));
    }

    [Fact]
    public async Task ImportRunTwiceUpdatesByStoreIdWithoutDuplicates()
    {
        await ImportLookupsAsync();
        await Get<ICountryService>().ImportAsync();
        NewScope();
        // Local ids are captured before the second import so the assertions can show rows were
        // updated rather than deleted and added again.
        var taxLocalId = (await Db.Taxes.SingleAsync(x => x.DordaViaId == 3)).Id;
        var districtLocalId = (await Db.Districts.SingleAsync(x => x.DordaViaId == 5)).Id;

        // Edits are made under Stubs.Gate directly. Row here is this class's own overload taking a
        // table name.
        lock (Stubs.Gate)
        {
            // Renames one row per table to "Yeni " plus the table name, so each later assertion
            // can tell which table's edit it sees.
            foreach (var (table, id) in new[] { ("sources", 16), ("taxes", 3), ("currencyTypes", 2), ("orderStatuses", 1),
                         ("paymentTypes", 1), ("cargoFeeTypes", 1), ("cities", 6), ("districts", 5) })
                Row(table, id)["name"] = "Yeni " + table;
            Row("taxes", 3)["rate"] = 18;
            Row("districts", 5)["cityId"] = 6; // moved from İzmir to Ankara
            // A tax with new store id 77 must be added, taking the tax count from 3 to 4.
            Stubs.Store["taxes"]!.AsArray().Add(new JsonObject { ["id"] = 77, ["name"] = "KDV %0", ["rate"] = 0 });
        }
        await ImportLookupsAsync();
        await Get<ICountryService>().ImportAsync();

        NewScope();
        Assert.Equal("Yeni sources", (await Db.Sources.SingleAsync(x => x.DordaViaId == 16)).Name);
        var tax = await Db.Taxes.SingleAsync(x => x.DordaViaId == 3);
        Assert.Equal((taxLocalId, "Yeni taxes", 18m), (tax.Id, tax.Name, tax.Rate));
        Assert.Equal(4, await Db.Taxes.CountAsync());
        Assert.Equal("Yeni currencyTypes", (await Db.CurrencyTypes.SingleAsync(x => x.DordaViaId == 2)).Name);
        Assert.Equal("Yeni orderStatuses", (await Db.OrderStatuses.SingleAsync(x => x.DordaViaId == 1)).Name);
        Assert.Equal("Yeni paymentTypes", (await Db.PaymentTypes.SingleAsync(x => x.DordaViaId == 1)).Name);
        Assert.Equal("Yeni cargoFeeTypes", (await Db.CargoFeeTypes.SingleAsync(x => x.DordaViaId == 1)).Name);
        // The other tables keep their counts, so the second import matched rows by store id
        // instead of adding duplicates.
        Assert.Equal((7, 3, 5, 2, 3, 5), (await Db.Sources.CountAsync(), await Db.CurrencyTypes.CountAsync(),
            await Db.OrderStatuses.CountAsync(), await Db.CargoFeeTypes.CountAsync(), await Db.Cities.CountAsync(), await Db.Districts.CountAsync()));
        Assert.Equal("Yeni cities", (await Db.Cities.SingleAsync(x => x.DordaViaId == 6)).Name);
        var district = await Db.Districts.Include(x => x.City).SingleAsync(x => x.DordaViaId == 5);
        // District 5 keeps its local id and now points at the city with store id 6.
        Assert.Equal((districtLocalId, "Yeni districts", 6), (district.Id, district.Name, district.City.DordaViaId));
    }

    [Fact]
    public async Task UnreadableStoreLeavesTheDataUntouched()
    {
        await ImportLookupsAsync();
        await Get<ICountryService>().ImportAsync();
        NewScope();
        // The snapshot is taken before the stubs stop. The imports that follow must not delete or
        // alter anything when the store cannot be read.
        var before = await Snapshot();

        await Stubs.StopAsync();
        await ImportLookupsAsync();
        await Get<ICountryService>().ImportAsync();

        NewScope();
        Assert.Equal(before, await Snapshot());
    }

    /// <summary>
    /// Joins each lookup table, ordered by local id, into one string of store id, name and selected
    /// columns, with tables separated by |. A single equality therefore catches any change in row
    /// order, ids, names, rates, codes or parent links.
    /// </summary>
    private async Task<string> Snapshot() => string.Join("|",
        string.Join(",", await Db.Sources.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name).ToListAsync()),
        string.Join(",", await Db.Taxes.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name + x.Rate).ToListAsync()),
        string.Join(",", await Db.CurrencyTypes.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name + x.Code).ToListAsync()),
        string.Join(",", await Db.OrderStatuses.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name).ToListAsync()),
        string.Join(",", await Db.PaymentTypes.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name).ToListAsync()),
        string.Join(",", await Db.CargoFeeTypes.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name).ToListAsync()),
        string.Join(",", await Db.Countries.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name).ToListAsync()),
        string.Join(",", await Db.Cities.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name + x.CountryId).ToListAsync()),
        string.Join(",", await Db.Districts.OrderBy(x => x.Id).Select(x => x.DordaViaId + x.Name + x.CityId).ToListAsync()));

    /// <summary>
    /// Uses Single, unlike the base class's First, so it also fails if a table holds a duplicate
    /// id. It takes no lock itself, so callers must hold Stubs.Gate.
    /// </summary>
    private JsonObject Row(string table, int id) =>
        Stubs.Store[table]!.AsArray().OfType<JsonObject>().Single(r => (int)r["id"]! == id);
}
