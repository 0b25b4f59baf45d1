using MeldeRo.Application.Repositories.District;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.District
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.District"/> entities.
    /// </summary>
    public class DistrictWriteRepository : WriteRepository<Domain.Entities.District>, IDistrictWriteRepository
    {
        public DistrictWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
