/*
 * Exposes CargoFeeType reads through the ReadRepository base; the constructor only forwards the
 * MeldeRoDbContext, so all behaviour comes from that base.
 */
using MeldeRo.Application.Repositories.CargoFeeType;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.CargoFeeType
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.CargoFeeType"/> entities.
    /// </summary>
    public class CargoFeeTypeReadRepository : ReadRepository<Domain.Entities.CargoFeeType>, ICargoFeeTypeReadRepository
    {
        public CargoFeeTypeReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
