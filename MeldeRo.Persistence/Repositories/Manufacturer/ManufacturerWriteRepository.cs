using MeldeRo.Application.Repositories.Manufacturer;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Manufacturer
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Manufacturer"/> entities.
    /// </summary>
    public class ManufacturerWriteRepository : WriteRepository<Domain.Entities.Manufacturer>, IManufacturerWriteRepository
    {
        public ManufacturerWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
