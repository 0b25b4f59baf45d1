using MeldeRo.Application.Repositories.Tax;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Tax
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Tax"/> entities.
    /// Inherits generic write operations.
    /// </summary>
    public class TaxWriteRepository : WriteRepository<Domain.Entities.Tax>, ITaxWriteRepository
    {
        /// <summary>
        /// Uses the fully qualified Tax entity because the namespace segment Tax would otherwise
        /// shadow it.
        /// </summary>
        public TaxWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
