using MeldeRo.Application.Repositories.Manufacturer;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Manufacturer
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Manufacturer"/> entities.
    /// Concrete class satisfying <see cref="IManufacturerReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class ManufacturerReadRepository : ReadRepository<Domain.Entities.Manufacturer>, IManufacturerReadRepository
    {
        /// <summary>
        /// Tracking is on by default; pass false for read-only lookups.
        /// </summary>
        public ManufacturerReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
