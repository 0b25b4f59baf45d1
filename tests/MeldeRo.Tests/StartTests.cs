/*
 * Starts the worker on a deleted database with a one-second sync interval and waits until it has
 * synced two orders. It then adds a tax to the stub store and waits for a later cycle to pick it
 * up. After stopping the worker, it checks in a new scope that the migration was applied and the
 * expected rows exist.
 */
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MeldeRo.Persistence.Contexts;
using MeldeRo.Worker;

namespace MeldeRo.Tests;

public class StartTests : SyncTestBase
{
    [Fact]
    public async Task WorkerAppliesTheSchemaAndRunsACycleOnItsInterval()
    {
        // Deleting the database first means the schema must come from the worker, which the
        // applied-migrations assertion checks.
        await Db.Database.EnsureDeletedAsync();
        // The in-memory source is added last, so its SyncInterval overrides any value in the base
        // configuration.
        var config = new ConfigurationBuilder().AddConfiguration(Configuration)
            .AddInMemoryCollection(new Dictionary<string, string?> { ["SyncInterval"] = "00:00:01" }).Build();
        var worker = new SyncWorker(Provider.GetRequiredService<IServiceScopeFactory>(), config,
            Provider.GetRequiredService<ILogger<SyncWorker>>());

        await worker.StartAsync(CancellationToken.None);
        try
        {
            await WaitUntil(db => db.Orders.CountAsync(), n => n >= 2);
            // A tax the store gains now can only arrive through a later cycle.
            lock (Stubs.Gate)
                Stubs.Store["taxes"]!.AsArray().Add(new JsonObject { ["id"] = 900, ["name"] = "KDV %8", ["rate"] = 8 });
            await WaitUntil(db => db.Taxes.CountAsync(t => t.DordaViaId == 900), n => n == 1);
        }
        finally
        {
            // Stopping in finally keeps the worker from running on after a failed wait.
            await worker.StopAsync(CancellationToken.None);
        }

        // Assertions read through a new scope, so results come from the database and not the
        // change tracker.
        NewScope();
        Assert.Contains("20260409140638_initial_db", await Db.Database.GetAppliedMigrationsAsync());
        Assert.Equal(["DV-1001", "DV-1002"], await Db.Orders.OrderBy(o => o.No).Select(o => o.No).ToListAsync());
        Assert.True(await Db.Products.AnyAsync(p => p.DordaViaId == 1 && p.Model == "TS-100"));
    }

    /// <summary>Polls a fresh scope (the database may not exist yet) until the value passes, for at most 60 s.</summary>
    private async Task WaitUntil(Func<MeldeRoDbContext, Task<int>> read, Func<int, bool> done)
    {
        var until = DateTime.UtcNow.AddSeconds(60);
        while (true)
        {
            try
            {
                using var scope = Provider.CreateScope();
                if (done(await read(scope.ServiceProvider.GetRequiredService<MeldeRoDbContext>()))) return;
            }
            catch (Exception ex) when (ex is Npgsql.NpgsqlException or InvalidOperationException) { }
            // A failed or unfinished read falls through to this deadline check; with 250 ms pauses
            // this allows roughly 240 polls.
            Assert.True(DateTime.UtcNow < until, "Worker did not get there within 60 s");
            await Task.Delay(250);
        }
    }
}
