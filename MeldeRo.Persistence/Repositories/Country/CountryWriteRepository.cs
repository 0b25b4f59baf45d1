using MeldeRo.Application.Repositories.Country;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Country
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Country"/> entities.
    /// </summary>
    public class CountryWriteRepository : WriteRepository<Domain.Entities.Country>, ICountryWriteRepository
    {
        public CountryWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
