using MeldeRo.Application.Repositories.Product;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Product
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Product"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class ProductWriteRepository : WriteRepository<Domain.Entities.Product>, IProductWriteRepository
    {
        /// <summary>
        /// Update marks reachable related entities as Modified too.
        /// </summary>
        public ProductWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
