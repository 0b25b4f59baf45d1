using MeldeRo.Application.Repositories.ProductVariantCombination;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.ProductVariantCombination
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.ProductVariantCombination"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class ProductVariantCombinationWriteRepository : WriteRepository<Domain.Entities.ProductVariantCombination>, IProductVariantCombinationWriteRepository
    {
        /// <summary>
        /// Relies on the generic Update, which detaches any other tracked instance with the same Id
        /// before attaching this one.
        /// </summary>
        public ProductVariantCombinationWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
