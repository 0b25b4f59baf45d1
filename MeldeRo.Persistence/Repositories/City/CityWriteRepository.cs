using MeldeRo.Application.Repositories.City;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.City
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.City"/> entities.
    /// </summary>
    public class CityWriteRepository : WriteRepository<Domain.Entities.City>, ICityWriteRepository
    {
        public CityWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
