using MeldeRo.Application.Repositories.District;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.District
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.District"/> entities.
    /// </summary>
    public class DistrictReadRepository : ReadRepository<Domain.Entities.District>, IDistrictReadRepository
    {
        public DistrictReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
