using MeldeRo.Application.Repositories.City;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.City
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.City"/> entities.
    /// </summary>
    public class CityReadRepository : ReadRepository<Domain.Entities.City>, ICityReadRepository
    {
        public CityReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
