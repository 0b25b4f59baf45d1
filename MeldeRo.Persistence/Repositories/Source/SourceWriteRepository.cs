/*
 * Binds the generic write operations to the Source entity and exposes them through
 * ISourceWriteRepository.
 */
using MeldeRo.Application.Repositories.Source;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Source
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Source"/> entities.
    /// </summary>
    public class SourceWriteRepository : WriteRepository<Domain.Entities.Source>, ISourceWriteRepository
    {
        public SourceWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
