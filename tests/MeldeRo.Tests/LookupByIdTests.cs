/*
 * Checks each entity service's by-id lookups and the unit of work's transaction handling. The
 * first test walks a table of service interfaces paired with their DbSets. It calls GetById and
 * GetByDordaViaId through reflection, once with a real row and once with -1, and expects the row
 * or null. The other two open a transaction through IUnitOfWork: a committed save survives a new
 * scope, while a rollback removes rows that imports wrote inside it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Repositories;
using MeldeRo.Domain.Entities;
using MeldeRo.Domain.Entities.Common;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Tests;

public class LookupByIdTests : ImportedStoreTestBase
{
    /// <summary>
    /// Pairs each service interface with the query for its table. A new service with these two
    /// lookups only needs a pair added here to be covered.
    /// </summary>
    private static readonly (Type Service, Func<MeldeRoDbContext, IQueryable<BaseEntity>> Rows)[] Lookups =
    [
        (typeof(ISourceService), db => db.Sources), (typeof(ITaxService), db => db.Taxes),
        (typeof(ICurrencyTypeService), db => db.CurrencyTypes), (typeof(IOrderStatusService), db => db.OrderStatuses),
        (typeof(IPaymentTypeService), db => db.PaymentTypes), (typeof(ICargoFeeTypeService), db => db.CargoFeeTypes),
        (typeof(ICountryService), db => db.Countries), (typeof(ICityService), db => db.Cities),
        (typeof(IDistrictService), db => db.Districts), (typeof(ICategoryService), db => db.Categories),
        (typeof(IManufacturerService), db => db.Manufacturers), (typeof(ISupplierService), db => db.Suppliers),
        (typeof(IOptionGroupService), db => db.OptionGroups), (typeof(IOptionValueService), db => db.OptionValues),
        (typeof(IProductService), db => db.Products), (typeof(IProductVariantService), db => db.ProductVariants),
        (typeof(IProductVariantCombinationService), db => db.ProductVariantCombinations),
        (typeof(IProductImageService), db => db.ProductImages), (typeof(IOrderService), db => db.Orders),
        (typeof(IOrderProductService), db => db.OrderProducts),
    ];

    /// <summary>
    /// Finds the named method by its int and CancellationToken parameters, invokes it, awaits the
    /// returned Task and reads Result by reflection, since the Task's generic type differs per
    /// service. A method with another signature makes GetMethod return null, and the ! then fails.
    /// </summary>
    private async Task<BaseEntity?> CallAsync(Type service, string method, int id)
    {
        var instance = Services.GetRequiredService(service);
        var task = (Task)instance.GetType().GetMethod(method, [typeof(int), typeof(CancellationToken)])!
            .Invoke(instance, [id, CancellationToken.None])!;
        await task;
        return (BaseEntity?)task.GetType().GetProperty("Result")!.GetValue(task);
    }

    /// <summary>
    /// Reads DordaViaId by reflection, so every entity listed in Lookups needs that property;
    /// without it the ! fails.
    /// </summary>
    private static int? StoreId(BaseEntity row) => (int?)row.GetType().GetProperty("DordaViaId")!.GetValue(row);

    [Fact]
    public async Task EachService_FindsARowByLocalIdAndByStoreId()
    {
        await ImportStoreAsync();
        // Orders are imported as well so that Orders and OrderProducts have rows with store ids.
        await ImportOrdersAsync();

        foreach (var (service, rows) in Lookups)
        {
            var all = await rows(Db).AsNoTracking().OrderBy(r => r.Id).ToListAsync();
            // Picks the lowest-id row with a positive store id, since a row without one cannot be
            // found by store id.
            var row = all.First(r => StoreId(r) > 0);
            NewScope();
            Assert.True((await CallAsync(service, "GetById", row.Id))?.Id == row.Id, service.Name + ".GetById");
            Assert.True((await CallAsync(service, "GetByDordaViaId", StoreId(row)!.Value))?.Id == row.Id, service.Name + ".GetByDordaViaId");
            // -1 serves as an id no row has, for both lookups.
            Assert.Null(await CallAsync(service, "GetById", -1));
            Assert.Null(await CallAsync(service, "GetByDordaViaId", -1));
        }
    }

    [Fact]
    public async Task UnitOfWork_SaveInsideACommittedTransactionIsKept()
    {
        var unitOfWork = Get<IUnitOfWork>();
        await unitOfWork.BeginTransactionAsync();
        // The tax is added straight to Db so that the save inside the transaction is what gets
        // committed. SaveAsync reports one written row.
        Db.Taxes.Add(new Tax { DordaViaId = 99, Name = "KDV %8", Rate = 8 });
        Assert.Equal(1, await unitOfWork.SaveAsync());
        await unitOfWork.CommitAsync();
        NewScope();

        Assert.Equal(8, await Db.Taxes.Where(t => t.DordaViaId == 99).Select(t => t.Rate).SingleAsync());
    }

    [Fact]
    public async Task UnitOfWork_RolledBackTransactionLeavesNothingBehind()
    {
        var unitOfWork = Get<IUnitOfWork>();
        await unitOfWork.BeginTransactionAsync();
        await Get<ISourceService>().ImportAsync();
        await Get<ITaxService>().ImportAsync();
        // The imports write three taxes inside the open transaction, and they are visible through
        // the same context before the rollback.
        Assert.Equal(3, await Db.Taxes.CountAsync());

        await unitOfWork.RollbackAsync();
        NewScope();

        // After rollback and a new scope, neither sources nor taxes remain, so the imports' saves
        // stayed inside the transaction.
        Assert.Equal((0, 0), (await Db.Sources.CountAsync(), await Db.Taxes.CountAsync()));
    }
}
