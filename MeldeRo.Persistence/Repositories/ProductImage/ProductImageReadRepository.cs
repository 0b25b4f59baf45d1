using MeldeRo.Application.Repositories.ProductImage;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.ProductImage
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.ProductImage"/> entities.
    /// Concrete class satisfying <see cref="IProductImageReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class ProductImageReadRepository : ReadRepository<Domain.Entities.ProductImage>, IProductImageReadRepository
    {
        /// <summary>
        /// Tracking is on by default; pass false for read-only lists.
        /// </summary>
        public ProductImageReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
