using MeldeRo.Application.Repositories.OptionGroup;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.OptionGroup
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.OptionGroup"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class OptionGroupWriteRepository : WriteRepository<Domain.Entities.OptionGroup>, IOptionGroupWriteRepository
    {
        /// <summary>
        /// Marks changes only; the unit of work's SaveAsync writes them.
        /// </summary>
        public OptionGroupWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
