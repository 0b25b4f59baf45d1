using MeldeRo.Application.Repositories.Order;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Order
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Order"/> entities.
    /// Concrete class satisfying <see cref="IOrderReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class OrderReadRepository : ReadRepository<Domain.Entities.Order>, IOrderReadRepository
    {
        /// <summary>
        /// Order lines and other related data load only through the include function.
        /// </summary>
        public OrderReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
