/*
 * Registers the infrastructure layer's services with dependency injection: scoped storage, auth,
 * ERP-factory and REST helper services, plus typed HTTP clients for the DordaVia API and three ERP
 * back ends. The DordaVia base address is picked from configuration by a debug flag before its
 * client is registered.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.Erp;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.Helpers;
using MeldeRo.Infrastructure.Helpers;
using MeldeRo.Infrastructure.Services;
using MeldeRo.Infrastructure.Vendor.Erp;
using MeldeRo.Infrastructure.Vendor.Erp.NebimV3;
using MeldeRo.Infrastructure.Vendor.Erp.Netsis;
using MeldeRo.Infrastructure.Vendor.DordaVia;

namespace MeldeRo.Infrastructure;

public static class ServiceRegistration
{
    public static IServiceCollection AddInfrastructureServices(this IServiceCollection serviceCollection, IConfiguration configuration)
    {
        serviceCollection.AddScoped<IStorageService, StorageService>();
        serviceCollection.AddScoped<IAuthService, AuthService>();


        // A missing DebugMode key reads as false, so the release URL is used.
        bool debug = configuration.GetValue<bool>("DebugMode");
        string baseUrl = debug ? configuration["DordaVia:DebugUrl"] : configuration["DordaVia:ReleaseUrl"];

        // The delegate runs each time a DordaViaClient is created, not at registration, so a
        // missing URL setting fails at first use rather than at startup.
        serviceCollection.AddHttpClient<IDordaViaClient, DordaViaClient>(client =>
        {
            client.BaseAddress = new Uri(baseUrl);
        });

        // Each of these lines registers IErpClient again under its own client name, so a direct
        // IErpClient resolve gets the last one, NebimV3ErpClient. The name selects which
        // HttpClient configuration each implementation receives.
        serviceCollection.AddHttpClient<IErpClient, NetsisErpClient>("Netsis");
        serviceCollection.AddHttpClient<IErpClient, Infrastructure.Vendor.Erp.Mikro.MikroErpClient>("Mikro");
        serviceCollection.AddHttpClient<IErpClient, NebimV3ErpClient>("NebimV3");
        serviceCollection.AddScoped<IErpClientFactory, ErpClientFactory>();
        serviceCollection.AddScoped<IRestApiHelper, RestApiHelper>();

        // Returning the collection lets callers chain further registrations.
        return serviceCollection;
    }
}
