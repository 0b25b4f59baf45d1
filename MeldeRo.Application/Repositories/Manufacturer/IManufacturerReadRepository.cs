/*
 * Read repository for manufacturers; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Manufacturer;

public interface IManufacturerReadRepository : IReadRepository<Domain.Entities.Manufacturer>
{
}
