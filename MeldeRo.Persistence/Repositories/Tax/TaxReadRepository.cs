using MeldeRo.Application.Repositories.Tax;
using MeldeRo.Domain.Entities;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Tax
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Tax"/> entities.
    /// Inherits generic read operations.
    /// </summary>
    public class TaxReadRepository : ReadRepository<Domain.Entities.Tax>, ITaxReadRepository
    {
        /// <summary>
        /// Resolves the Tax entity through the Domain namespace so it does not clash with this
        /// namespace's Tax segment.
        /// </summary>
        public TaxReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
