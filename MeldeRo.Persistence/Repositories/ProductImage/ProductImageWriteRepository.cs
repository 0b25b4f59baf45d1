using MeldeRo.Application.Repositories.ProductImage;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.ProductImage
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.ProductImage"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class ProductImageWriteRepository : WriteRepository<Domain.Entities.ProductImage>, IProductImageWriteRepository
    {
        /// <summary>
        /// Marks changes only; the unit of work saves them.
        /// </summary>
        public ProductImageWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
