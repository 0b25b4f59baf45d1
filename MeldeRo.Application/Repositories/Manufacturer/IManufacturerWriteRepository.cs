/*
 * Write repository for manufacturers; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Manufacturer;

public interface IManufacturerWriteRepository : IWriteRepository<Domain.Entities.Manufacturer>
{
}
