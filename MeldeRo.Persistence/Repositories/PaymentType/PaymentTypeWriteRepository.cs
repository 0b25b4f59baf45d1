using MeldeRo.Application.Repositories.PaymentType;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.PaymentType
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.PaymentType"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class PaymentTypeWriteRepository : WriteRepository<Domain.Entities.PaymentType>, IPaymentTypeWriteRepository
    {
        /// <summary>
        /// Marks changes only; the unit of work's SaveAsync writes them.
        /// </summary>
        public PaymentTypeWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
