using MeldeRo.Application.Repositories.OptionValue;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.OptionValue
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.OptionValue"/> entities.
    /// Returns void for Update() to match application repository interface contracts.
    /// </summary>
    public class OptionValueWriteRepository : WriteRepository<Domain.Entities.OptionValue>, IOptionValueWriteRepository
    {
        /// <summary>
        /// Marks changes only; the unit of work's SaveAsync writes them.
        /// </summary>
        public OptionValueWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
