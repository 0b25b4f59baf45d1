using MeldeRo.Application.Repositories.ProductVariant;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.ProductVariant
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.ProductVariant"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class ProductVariantWriteRepository : WriteRepository<Domain.Entities.ProductVariant>, IProductVariantWriteRepository
    {
        /// <summary>
        /// Marks changes only; the unit of work saves them.
        /// </summary>
        public ProductVariantWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
