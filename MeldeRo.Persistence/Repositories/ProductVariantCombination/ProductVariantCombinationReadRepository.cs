using MeldeRo.Application.Repositories.ProductVariantCombination;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.ProductVariantCombination
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.ProductVariantCombination"/> entities.
    /// Concrete class satisfying <see cref="IProductVariantCombinationReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class ProductVariantCombinationReadRepository : ReadRepository<Domain.Entities.ProductVariantCombination>, IProductVariantCombinationReadRepository
    {
        /// <summary>
        /// Shares the injected context, so tracked reads here and writes through the write
        /// repository act on the same instances.
        /// </summary>
        public ProductVariantCombinationReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
