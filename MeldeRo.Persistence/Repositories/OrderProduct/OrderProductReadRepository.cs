using MeldeRo.Application.Repositories.OrderProduct;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.OrderProduct
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.OrderProduct"/> entities.
    /// Concrete class satisfying <see cref="IOrderProductReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class OrderProductReadRepository : ReadRepository<Domain.Entities.OrderProduct>, IOrderProductReadRepository
    {
        /// <summary>
        /// Related order data is loaded only through the caller's include function.
        /// </summary>
        public OrderProductReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
