using System.Net;
using System.Net.Sockets;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MeldeRo.Infrastructure;
using MeldeRo.Persistence;
using MeldeRo.Persistence.Contexts;
using MeldeRo.Stubs;

namespace MeldeRo.Tests;

/// <summary>
/// Each test gets the stand-ins on free loopback ports, a fresh database built by the migration and
/// the services wired as the worker wires them.
/// </summary>
public abstract class SyncTestBase : IAsyncLifetime
{
    protected StubHandle Stubs = null!;
    protected ServiceProvider Provider = null!;
    protected IConfiguration Configuration = null!;
    private IServiceScope _scope = null!;

    protected IServiceProvider Services => _scope.ServiceProvider;
    protected T Get<T>() where T : notnull => Services.GetRequiredService<T>();
    protected MeldeRoDbContext Db => Get<MeldeRoDbContext>();

    public async Task InitializeAsync()
    {
        // A free port can be taken by a test running beside this one before the stand-in binds it.
        for (var attempt = 1; Stubs is null; attempt++)
            try { Stubs = await StubServers.StartAsync(FreePort(), FreePort(), FreePort()); }
            catch (IOException) when (attempt < 5) { }
        Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:PostgreSQL"] = $"Host=127.0.0.1;Database=meldero_test_{Guid.NewGuid():N};Username=postgres;Password=postgres",
            ["DordaVia:ReleaseUrl"] = Stubs.StoreUrl,
            ["ErpIntegration"] = "Netsis",
            ["SyncOrderSource"] = "Netsis",
        }).Build();
        var services = new ServiceCollection().AddLogging().AddSingleton(Configuration);
        services.AddPersistenceServices(Configuration);
        services.AddInfrastructureServices(Configuration);
        Provider = services.BuildServiceProvider();
        _scope = Provider.CreateScope();
        await Db.Database.MigrateAsync();
    }

    public async Task DisposeAsync()
    {
        await Db.Database.EnsureDeletedAsync();
        _scope.Dispose();
        await Provider.DisposeAsync();
        await Stubs.DisposeAsync();
    }

    /// <summary>A new scope, as each worker cycle has, so nothing is read back from the change tracker.</summary>
    protected void NewScope()
    {
        _scope.Dispose();
        _scope = Provider.CreateScope();
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
