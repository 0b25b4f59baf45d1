using MeldeRo.Application.Repositories.OptionGroup;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.OptionGroup
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.OptionGroup"/> entities.
    /// Concrete class satisfying <see cref="IOptionGroupReadRepository"/>.
    /// Inherits all standard EF read operations from <see cref="ReadRepository{T}"/>.
    /// </summary>
    public class OptionGroupReadRepository : ReadRepository<Domain.Entities.OptionGroup>, IOptionGroupReadRepository
    {
        /// <summary>
        /// Tracking is on by default; pass false for read-only lookups.
        /// </summary>
        public OptionGroupReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
