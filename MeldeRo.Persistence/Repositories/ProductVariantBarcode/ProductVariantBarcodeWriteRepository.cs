using MeldeRo.Application.Repositories.ProductVariantBarcode;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.ProductVariantBarcode
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.ProductVariantBarcode"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class ProductVariantBarcodeWriteRepository : WriteRepository<Domain.Entities.ProductVariantBarcode>, IProductVariantBarcodeWriteRepository
    {
        /// <summary>
        /// Changes are only marked here; the unit of work's SaveAsync writes them.
        /// </summary>
        public ProductVariantBarcodeWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
