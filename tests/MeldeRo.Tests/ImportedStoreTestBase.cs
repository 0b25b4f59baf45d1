using System.Text.Json.Nodes;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.Erp;
using MeldeRo.Domain.Enums;

namespace MeldeRo.Tests;

/// <summary>
/// Adds what the order and ERP tests need before their job runs: the store's lookups, countries and
/// catalogue imported as the worker's RunCycleAsync does, and access to the stand-ins' rows.
/// </summary>
public abstract class ImportedStoreTestBase : SyncTestBase
{
    protected async Task ImportStoreAsync()
    {
        await ImportLookupsAsync();
        await Get<ICountryService>().ImportAsync();
        await Get<ICategoryService>().ImportAsync();
        await Get<IManufacturerService>().ImportAsync();
        await Get<ISupplierService>().ImportAsync();
        await Get<IOptionGroupService>().ImportAsync();
        await Get<IProductService>().ImportAsync();
        NewScope();
    }

    /// <summary>The six store lookup lists, in the worker's order.</summary>
    protected async Task ImportLookupsAsync()
    {
        await Get<ISourceService>().ImportAsync();
        await Get<ITaxService>().ImportAsync();
        await Get<ICurrencyTypeService>().ImportAsync();
        await Get<IOrderStatusService>().ImportAsync();
        await Get<IPaymentTypeService>().ImportAsync();
        await Get<ICargoFeeTypeService>().ImportAsync();
    }

    protected async Task ImportOrdersAsync(SyncOrderSource source = SyncOrderSource.Netsis)
    {
        await Get<IOrderService>().ImportAsync((int)source);
        NewScope();
    }

    protected IErpClient Erp(string name) => Get<IErpClientFactory>().Create(name);

    /// <summary>Changes the stand-ins' state under their lock.</summary>
    protected void Change(Action change)
    {
        lock (Stubs.Gate) change();
    }

    protected T Read<T>(Func<T> read)
    {
        lock (Stubs.Gate) return read();
    }

    protected static JsonObject Row(JsonNode? table, int id) =>
        table!.AsArray().OfType<JsonObject>().First(r => (int)r["id"]! == id);

    protected JsonObject StoreOrder(int id) => Row(Stubs.Store["orders"], id);
}
