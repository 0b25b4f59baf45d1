using MeldeRo.Application.Repositories.Supplier;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Supplier
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Supplier"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class SupplierWriteRepository : WriteRepository<Domain.Entities.Supplier>, ISupplierWriteRepository
    {
        /// <summary>
        /// Uses the same context as the unit of work, so changes are saved only by its SaveAsync.
        /// </summary>
        public SupplierWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
