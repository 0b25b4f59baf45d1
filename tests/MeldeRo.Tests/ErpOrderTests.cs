using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using MeldeRo.Domain.Enums;

namespace MeldeRo.Tests;

public class ErpOrderTests : ImportedStoreTestBase
{
    /// <summary>
    /// Keyed by order number, so ToDictionaryAsync throws if two local orders share a No.
    /// </summary>
    private async Task<Dictionary<string, (bool IsSync, string? ErpCode, string? CustomerErpCode)>> OrdersAsync() =>
        await Db.Orders.Include(o => o.Customer)
            .ToDictionaryAsync(o => o.No, o => (o.IsSync, (string?)o.ErpCode, (string?)o.Customer.ErpCode));

    private List<JsonObject> Netsis(string table) => Read(() => Stubs.Netsis[table]!.AsArray().OfType<JsonObject>().ToList());

    private string? StoreValue(string table, int id, string member) => Read(() => (string?)Row(Stubs.Store[table], id)[member]);

    [Fact]
    public async Task Netsis_CreateOrderAsync_FindsOrCreatesTheAccountAndPostsTheSlip()
    {
        await ImportStoreAsync();
        await ImportOrdersAsync();

        await Erp("Netsis").CreateOrderAsync();
        NewScope();

        var orders = await OrdersAsync();
        // Ayse's account is found by e-mail; Mehmet (N11) gets the next code after the highest 120.15. one.
        Assert.Equal("120.07.001", orders["DV-1001"].CustomerErpCode);
        Assert.Equal("120.15.5", orders["DV-1002"].CustomerErpCode);
        // Document numbers follow the highest S20260... one, and the second order sees the first one's slip.
        Assert.All(orders.Values, o => Assert.True(o.IsSync));
        Assert.Equal(["S202600000042", "S202600000043"], orders.Values.Select(o => o.ErpCode!).Order());

        var account = Assert.Single(Netsis("TBLCASABIT"), r => (string?)r["CARI_KOD"] == "120.15.5");
        Assert.Equal("mehmet.demir@example.com", (string?)account["EMAIL"]);
        var slip = Assert.Single(Netsis("TBLSIPAMAS"), r => (string?)r["FATIRS_NO"] == orders["DV-1002"].ErpCode);
        Assert.Equal("120.15.5", (string?)slip["CARI_KOD"]);
        // The cargo fee is line 1, then the two products.
        var lines = slip["KALEMLER"]!.AsArray().Select(k => (string?)k!["StokKodu"]).ToList();
        // The cargo line must come first. The product lines are sorted before comparing, because
        // their order is not asserted.
        Assert.Equal(["HIZ01", "CN-200", "TS-100"], [lines[0], .. lines.Skip(1).Order()]);

        // Both the order's slip number and each customer's account code are written back to the
        // store rows.
        Assert.Equal(orders["DV-1001"].ErpCode, StoreValue("orders", 1, "erpCode"));
        Assert.Equal(orders["DV-1002"].ErpCode, StoreValue("orders", 2, "erpCode"));
        Assert.Equal("120.07.001", StoreValue("customers", 1, "erpCode"));
        Assert.Equal("120.15.5", StoreValue("customers", 2, "erpCode"));
    }

    [Fact]
    public async Task Netsis_CreateOrderAsync_NumbersEachSlipInItsOrderDatesYear()
    {
        await ImportStoreAsync();
        // The date is changed before the orders are imported, so the local order carries the 2027
        // date.
        Change(() => StoreOrder(2)["sourceOrderDate"] = "2027-01-02T09:30:00");
        await ImportOrdersAsync();

        await Erp("Netsis").CreateOrderAsync();
        NewScope();

        var orders = await OrdersAsync();
        // 2027 has no slip yet, so its sequence starts at 1.
        Assert.Equal(("S202600000042", "S202700000001"), (orders["DV-1001"].ErpCode, orders["DV-1002"].ErpCode));
    }

    [Fact]
    public async Task NebimV3_CreateOrderAsync_ChecksOrCreatesTheCustomerAndPostsTheOrder()
    {
        await ImportStoreAsync();
        // Locations are pulled before any order is posted.
        await Erp("Nebim V3").PullLocationsAsync();
        // The third order is posted already: the integrator knows document DV-0999 as 1-WS-000015.
        Change(() => { StoreOrder(3)["isManualTransfer"] = false; StoreOrder(3)["no"] = "DV-0999"; });
        await ImportOrdersAsync(SyncOrderSource.NebimV3);

        await Erp("Nebim V3").CreateOrderAsync();
        NewScope();

        var orders = await OrdersAsync();
        Assert.All(orders.Values, o => Assert.True(o.IsSync));
        Assert.Equal("1-WS-000015", orders["DV-0999"].ErpCode);
        // The two new orders take the next two numbers after 1-WS-000015. They are sorted because
        // posting order is not asserted.
        Assert.Equal(["1-WS-000016", "1-WS-000017"], new[] { orders["DV-1001"].ErpCode!, orders["DV-1002"].ErpCode! }.Order());
        // The first order's customer is created with a new code, MUS-00008. The second order's
        // customer already exists as MUS-00007, as the checks below show.
        Assert.Equal("MUS-00008", orders["DV-1001"].CustomerErpCode);

        var nebim = Read(() => Stubs.Nebim.DeepClone().AsObject());
        var created = nebim["Customers"]!.AsArray().Single(c => (string?)c!["CurrAccCode"] == "MUS-00008")!;
        var address = created["PostalAddresses"]![0]!;
        Assert.Equal(("TR", "TR.MR", "TR.34", "TR.34.KDK"),
            ((string?)address["CountryCode"], (string?)address["StateCode"], (string?)address["CityCode"], (string?)address["DistrictCode"]));
        // DV-0999 is left out because the integrator already held it before this run.
        var posted = nebim["Orders"]!.AsArray().Where(o => (string?)o!["DocumentNumber"] != "DV-0999").ToList();
        Assert.Equal(2, posted.Count);
        var dv1002 = posted.Single(o => (string?)o!["DocumentNumber"] == "DV-1002")!;
        Assert.Equal("MUS-00007", (string?)dv1002["CustomerCode"]);
        Assert.Contains(dv1002["Lines"]!.AsArray(), l => (string?)l!["UsedBarcode"] == "202400002113");

        Assert.Equal("MUS-00007", StoreValue("customers", 2, "erpCode"));
        Assert.Equal(orders["DV-1002"].ErpCode, StoreValue("orders", 2, "erpCode"));
        Assert.Equal("1-WS-000015", StoreValue("orders", 3, "erpCode"));
    }

    [Fact]
    public async Task Netsis_PullInvoicesAsync_ReportsTheEttnOfEachInvoicedOrder()
    {
        await ImportStoreAsync();
        await ImportOrdersAsync();
        await Erp("Netsis").CreateOrderAsync();
        NewScope();

        await Erp("Netsis").PullInvoicesAsync();
        NewScope();

        // The stand-in invoices each slip at once as an e-archive invoice.
        var archive = Netsis("TBLEARSIV");
        foreach (var order in await Db.Orders.Include(o => o.Customer).ToListAsync())
        {
            Assert.True(order.IsInvoiceSent);
            // The link table maps each slip number (KAYNAK_BELGE) to an invoice number
            // (HEDEF_BELGE). The e-archive row for that invoice holds the UUID that must appear as
            // the store order's ettn.
            var link = Assert.Single(Netsis("NSF_BELGEBAGLANTIGETIR2"), l => (string?)l["KAYNAK_BELGE"] == order.ErpCode);
            var uuid = (string?)archive.Single(a => (string?)a["FATIRS_NO"] == (string?)link["HEDEF_BELGE"])["UUID"];
            Assert.Equal(uuid, StoreValue("orders", order.DordaViaId, "ettn"));
        }
    }

    [Fact]
    public async Task Netsis_PullInvoicesAsync_FallsBackToTheEInvoiceAndKeepsUnlinkedOrdersPending()
    {
        await ImportStoreAsync();
        // Orders already in the ERP: S202600000041 is an e-invoice (TBLEFATURA only), S202600000099 has no invoice yet.
        Change(() =>
        {
            StoreOrder(1)["isSync"] = true; StoreOrder(1)["erpCode"] = "S202600000041";
            Row(Stubs.Store["customers"], 1)["erpCode"] = "120.07.002";
            StoreOrder(2)["isSync"] = true; StoreOrder(2)["erpCode"] = "S202600000099";
            Row(Stubs.Store["customers"], 2)["erpCode"] = "120.15.004";
        });
        await ImportOrdersAsync();

        await Erp("Netsis").PullInvoicesAsync();
        NewScope();

        // This slip has no e-archive row, so the ETTN comes from its e-invoice record.
        Assert.Equal("C3E0A1F4-8B2D-4E77-A5C9-61D0B8E24F93", StoreValue("orders", 1, "ettn"));
        Assert.Null(StoreValue("orders", 2, "ettn"));
        // The order with no linked invoice keeps IsInvoiceSent false, so a later pull can pick it
        // up.
        Assert.Equal([("DV-1001", true), ("DV-1002", false)],
            (await Db.Orders.OrderBy(o => o.No).ToListAsync()).Select(o => (o.No, o.IsInvoiceSent)));
    }

    /// <summary>
    /// Covers three ways of switching sending off: a missing Netsis record, a Netsis record with
    /// status false, and a Nebim V3 record with orderSync false.
    /// </summary>
    [Fact]
    public async Task SwitchedOffOrUnreadableErpConfig_SendsNoOrder()
    {
        await ImportStoreAsync();
        await ImportOrdersAsync();
        // The record is kept, so that it can be put back with only its status changed.
        var netsis = Read(() => Stubs.Store["netsis"]!);
        var slips = Netsis("TBLSIPAMAS").Count;

        Change(() => Stubs.Store.Remove("netsis"));
        await Erp("Netsis").CreateOrderAsync();
        Change(() => { netsis["status"] = false; Stubs.Store["netsis"] = netsis; });
        await Erp("Netsis").CreateOrderAsync();
        Change(() => Stubs.Store["nebimV3"]!["orderSync"] = false);
        await Erp("Nebim V3").CreateOrderAsync();
        NewScope();

        Assert.All((await OrdersAsync()).Values, o => Assert.False(o.IsSync));
        Assert.Equal(slips, Netsis("TBLSIPAMAS").Count);
        // The Nebim Orders table still holds exactly one order, so nothing was posted.
        Assert.Single(Read(() => Stubs.Nebim["Orders"]!.AsArray()));
        Assert.Null(StoreValue("orders", 1, "erpCode"));
    }

    [Fact]
    public async Task Netsis_RejectedSlip_LeavesTheOrderUnsyncedUntilARetrySucceeds()
    {
        await ImportStoreAsync();
        await ImportOrdersAsync();
        // Without its e-archive table the stand-in fails every slip with a server error.
        var archive = Read(() => Stubs.Netsis["TBLEARSIV"]!);
        Change(() => Stubs.Netsis.Remove("TBLEARSIV"));

        await Erp("Netsis").CreateOrderAsync();
        NewScope();

        var orders = await OrdersAsync();
        Assert.All(orders.Values, o => Assert.False(o.IsSync));
        Assert.All(orders.Values, o => Assert.Null(o.ErpCode));
        Assert.Null(StoreValue("orders", 2, "erpCode"));
        // The new account is kept, so the retry finds it by e-mail instead of opening a second one.
        Assert.Equal("120.15.5", orders["DV-1002"].CustomerErpCode);
        // The account count is taken before the retry. It must not grow, which shows the retry
        // reused the account kept from the failed run.
        var accounts = Netsis("TBLCASABIT").Count;

        Change(() => Stubs.Netsis["TBLEARSIV"] = archive);
        await Erp("Netsis").CreateOrderAsync();
        NewScope();

        Assert.All((await OrdersAsync()).Values, o => Assert.True(o.IsSync));
        Assert.Equal(accounts, Netsis("TBLCASABIT").Count);
    }
}
