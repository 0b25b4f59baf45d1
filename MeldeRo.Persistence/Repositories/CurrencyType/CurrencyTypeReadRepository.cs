using MeldeRo.Application.Repositories.CurrencyType;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.CurrencyType
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.CurrencyType"/> entities.
    /// </summary>
    public class CurrencyTypeReadRepository : ReadRepository<Domain.Entities.CurrencyType>, ICurrencyTypeReadRepository
    {
        public CurrencyTypeReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
