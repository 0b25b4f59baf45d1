/*
 * Gives CargoFeeType writes through the WriteRepository base; the constructor only forwards the
 * MeldeRoDbContext, and no member is added or overridden.
 */
using MeldeRo.Application.Repositories.CargoFeeType;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.CargoFeeType
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.CargoFeeType"/> entities.
    /// </summary>
    public class CargoFeeTypeWriteRepository : WriteRepository<Domain.Entities.CargoFeeType>, ICargoFeeTypeWriteRepository
    {
        public CargoFeeTypeWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
