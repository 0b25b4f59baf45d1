using MeldeRo.Application.Repositories.ProductVariantBarcode;
using MeldeRo.Domain.Entities;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.ProductVariantBarcode
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.ProductVariantBarcode"/> entities.
    /// Concrete class satisfying <see cref="IProductVariantBarcodeReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class ProductVariantBarcodeReadRepository : ReadRepository<Domain.Entities.ProductVariantBarcode>, IProductVariantBarcodeReadRepository
    {
        /// <summary>
        /// Shares the injected context, so a tracked barcode read here can be changed and saved
        /// through the unit of work.
        /// </summary>
        public ProductVariantBarcodeReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
