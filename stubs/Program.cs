// Stand-in runner: starts the store platform API, Netsis REST and Nebim V3 integrator stand-ins on the ports in appsettings.json (Stubs:*) and waits for Ctrl+C.
using System.Runtime.InteropServices;

namespace MeldeRo.Stubs;

internal static class Program
{
    private static async Task Main(string[] args)
    {
        var config = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "stubs.appsettings.json"), optional: true)
            .AddEnvironmentVariables()
            .AddCommandLine(args)
            .Build()
            .GetSection("Stubs");

        await using var stubs = await StubServers.StartAsync(
            config.GetValue("StorePort", 5080),
            config.GetValue("NetsisPort", 5081),
            config.GetValue("NebimPort", 5082),
            string.IsNullOrWhiteSpace(config["DataDir"]) ? null : config["DataDir"]);

        Console.WriteLine($"Magaza: {stubs.StoreUrl}  Netsis: {stubs.NetsisUrl}  Nebim V3: {stubs.NebimUrl}  Veri: {stubs.DataDir}");

        var stop = new TaskCompletionSource();
        using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.TrySetResult(); });
        using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.TrySetResult(); });
        await stop.Task;
    }
}
