using MeldeRo.Application.Repositories.Supplier;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Supplier
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Supplier"/> entities.
    /// Concrete class satisfying <see cref="ISupplierReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class SupplierReadRepository : ReadRepository<Domain.Entities.Supplier>, ISupplierReadRepository
    {
        /// <summary>
        /// Shares the caller's context, so reads here see entities tracked by the matching write
        /// repository.
        /// </summary>
        public SupplierReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
