using MeldeRo.Application.Repositories.OptionValue;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.OptionValue
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.OptionValue"/> entities.
    /// Concrete class satisfying <see cref="IOptionValueReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class OptionValueReadRepository : ReadRepository<Domain.Entities.OptionValue>, IOptionValueReadRepository
    {
        /// <summary>
        /// Tracking is on by default; pass false for read-only lookups.
        /// </summary>
        public OptionValueReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
