/*
 * Binds the generic read operations to the Source entity and exposes them through
 * ISourceReadRepository.
 */
using MeldeRo.Application.Repositories.Source;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Source
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Source"/> entities.
    /// </summary>
    public class SourceReadRepository : ReadRepository<Domain.Entities.Source>, ISourceReadRepository
    {
        public SourceReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
