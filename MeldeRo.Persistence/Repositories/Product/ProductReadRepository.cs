using MeldeRo.Application.Repositories.Product;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Product
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Product"/> entities.
    /// Concrete class satisfying <see cref="IProductReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class ProductReadRepository : ReadRepository<Domain.Entities.Product>, IProductReadRepository
    {
        /// <summary>
        /// Related data is loaded only when the caller passes an include function.
        /// </summary>
        public ProductReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
