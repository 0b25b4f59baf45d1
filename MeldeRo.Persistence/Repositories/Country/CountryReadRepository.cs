/*
 * Serves Country reads through ICountryReadRepository and inherits all its behaviour from
 * ReadRepository; the persistence scan registers it scoped because that interface name matches.
 */
using MeldeRo.Application.Repositories.Country;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Country
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Country"/> entities.
    /// </summary>
    public class CountryReadRepository : ReadRepository<Domain.Entities.Country>, ICountryReadRepository
    {
        public CountryReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
