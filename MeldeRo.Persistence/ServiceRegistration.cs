using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence;

public static class ServiceRegistration
{
    public static IServiceCollection AddPersistenceServices(this IServiceCollection serviceCollection, IConfiguration configuration)
    {
        serviceCollection.AddDbContext<MeldeRoDbContext>(options => options.UseNpgsql(configuration.GetConnectionString("PostgreSQL")));

        // The unit of work, every repository and every service of this project, each against its
        // own interface (IXxx for Xxx), scoped.
        foreach (var type in typeof(ServiceRegistration).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
            foreach (var contract in type.GetInterfaces().Where(i => i.Name == "I" + type.Name))
                serviceCollection.AddScoped(contract, type);

        return serviceCollection;
    }
}
