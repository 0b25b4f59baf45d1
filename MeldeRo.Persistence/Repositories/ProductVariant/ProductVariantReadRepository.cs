using MeldeRo.Application.Repositories.ProductVariant;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.ProductVariant
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.ProductVariant"/> entities.
    /// Concrete class satisfying <see cref="IProductVariantReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class ProductVariantReadRepository : ReadRepository<Domain.Entities.ProductVariant>, IProductVariantReadRepository
    {
        /// <summary>
        /// Tracking is on by default, so read-only callers should pass false to avoid filling the
        /// context.
        /// </summary>
        public ProductVariantReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
