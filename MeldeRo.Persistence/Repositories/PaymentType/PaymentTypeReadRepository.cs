using MeldeRo.Application.Repositories.PaymentType;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.PaymentType
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.PaymentType"/> entities.
    /// Concrete class satisfying <see cref="IPaymentTypeReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class PaymentTypeReadRepository : ReadRepository<Domain.Entities.PaymentType>, IPaymentTypeReadRepository
    {
        /// <summary>
        /// Tracking is on by default; pass false for read-only lookups.
        /// </summary>
        public PaymentTypeReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
