/*
 * Covers order import from the store: which orders are listed, how lines, customers and unknown
 * districts are written, and how the Netsis and Nebim V3 config switches gate the import. Each
 * test imports the store, edits store rows through Change, runs ImportOrdersAsync for a
 * SyncOrderSource and reads Db.
 */
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using MeldeRo.Domain.Enums;

namespace MeldeRo.Tests;

public class OrderTests : ImportedStoreTestBase
{
    [Fact]
    public async Task ImportAsync_WritesListedOrdersWithLinesCustomersAndMissingDistricts()
    {
        await ImportStoreAsync();
        // A district the country import never saw, in a city and country it never saw either.
        Change(() =>
        {
            // Adds a country, city and district chain with store ids 200 to 202 and points order
            // 2's shipment at the new district, so the import must create all three levels.
            Stubs.Store["countries"]!.AsArray().Add(new JsonObject { ["id"] = 200, ["name"] = "Almanya", ["iso2"] = "DE" });
            Stubs.Store["cities"]!.AsArray().Add(new JsonObject { ["id"] = 201, ["name"] = "Berlin", ["countryId"] = 200 });
            Stubs.Store["districts"]!.AsArray().Add(new JsonObject { ["id"] = 202, ["name"] = "Mitte", ["cityId"] = 201 });
            StoreOrder(2)["shipmentDistrictId"] = 202;
        });

        await ImportOrdersAsync();

        // Ordering by store id puts DV-1001 first, which the index-based assertions below depend
        // on.
        var orders = await Db.Orders.Include(o => o.OrderProducts!).ThenInclude(p => p.ProductVariant)
            .Include(o => o.Customer).Include(o => o.ShipmentDistrict).ThenInclude(d => d.City).ThenInclude(c => c.Country)
            .OrderBy(o => o.DordaViaId).ToListAsync();
        // DV-1003 is a manual-transfer order and OrderSync is on, so it is not listed.
        Assert.Equal(["DV-1001", "DV-1002"], orders.Select(o => o.No));
        Assert.Equal([1], orders[0].OrderProducts!.Select(p => p.ProductVariant.DordaViaId!.Value));
        Assert.Equal([2, 3], orders[1].OrderProducts!.Select(p => p.ProductVariant.DordaViaId!.Value).Order());
        // Every written line carries tax rate 20.
        Assert.All(orders.SelectMany(o => o.OrderProducts!), p => Assert.Equal(20, p.TaxRate));
        Assert.Equal("ayse.yilmaz@example.com", orders[0].Customer.Email);
        Assert.Equal("mehmet.demir@example.com", orders[1].Customer.Email);
        Assert.Equal(2, await Db.Customers.CountAsync());
        // The first imported order is not yet marked as synced.
        Assert.False(orders[0].IsSync);

        var mitte = orders[1].ShipmentDistrict;
        Assert.Equal(("Mitte", 202, "Berlin", 201, "DE"), (mitte.Name, mitte.DordaViaId, mitte.City.Name, mitte.City.DordaViaId, mitte.City.Country.Iso2));
    }

    [Fact]
    public async Task ImportAsync_FollowsTheErpConfigSwitches()
    {
        await ImportStoreAsync();
        var netsis = Read(() => Stubs.Store["netsis"]!);

        // There are four rounds: the config is removed, Netsis is switched off, Nebim is off while
        // the Nebim V3 source is used, and finally orderSync is off.
        Change(() => Stubs.Store.Remove("netsis"));
        await ImportOrdersAsync();
        Assert.Equal(0, await Db.Orders.CountAsync());

        Change(() => { netsis["status"] = false; Stubs.Store["netsis"] = netsis; });
        await ImportOrdersAsync();
        Assert.Equal(0, await Db.Orders.CountAsync());

        // The Nebim V3 source reads the Nebim config, not the Netsis one.
        Change(() => { netsis["status"] = true; Stubs.Store["nebimV3"]!["status"] = false; });
        await ImportOrdersAsync(SyncOrderSource.NebimV3);
        Assert.Equal(0, await Db.Orders.CountAsync());

        Change(() => netsis["orderSync"] = false);
        await ImportOrdersAsync();
        // With orderSync off, DV-1003 is the only order imported, the reverse of the list in the
        // import test.
        Assert.Equal(["DV-1003"], await Db.Orders.Select(o => o.No).ToListAsync());
    }

    [Fact]
    public async Task ImportAsync_SkipsOrdersWithAnUnknownVariantOrAMissingDistrict()
    {
        await ImportStoreAsync();
        Change(() =>
        {
            // Order 1 gets an unknown variant, order 2 loses its invoice district, and order 3
            // stops being a manual transfer so that it would be listed.
            StoreOrder(1)["orderProducts"]![0]!["productVariantId"] = 999;
            StoreOrder(2).Remove("invoiceDistrictId");
            StoreOrder(3)["isManualTransfer"] = false;
        });

        await ImportOrdersAsync();

        Assert.Equal(["DV-1003"], await Db.Orders.Select(o => o.No).ToListAsync());
        // Only DV-1003's single line is written; the skipped orders add no lines.
        Assert.Equal(1, await Db.OrderProducts.CountAsync());
        // The customer of the order skipped for its district is not written either.
        Assert.Equal(["ayse.yilmaz@example.com"], await Db.Customers.Select(c => c.Email).ToListAsync());
    }
}
