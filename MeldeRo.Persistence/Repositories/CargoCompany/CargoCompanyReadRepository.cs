/*
 * Exposes CargoCompany reads through the shared ReadRepository base bound to MeldeRoDbContext,
 * adding only a constructor that passes the context on.
 */
using MeldeRo.Application.Repositories.CargoCompany;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.CargoCompany
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.CargoCompany"/> entities.
    /// </summary>
    public class CargoCompanyReadRepository : ReadRepository<Domain.Entities.CargoCompany>, ICargoCompanyReadRepository
    {
        public CargoCompanyReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
