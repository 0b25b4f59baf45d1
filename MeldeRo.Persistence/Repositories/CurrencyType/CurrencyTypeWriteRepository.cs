using MeldeRo.Application.Repositories.CurrencyType;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.CurrencyType
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.CurrencyType"/> entities.
    /// </summary>
    public class CurrencyTypeWriteRepository : WriteRepository<Domain.Entities.CurrencyType>, ICurrencyTypeWriteRepository
    {
        public CurrencyTypeWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
