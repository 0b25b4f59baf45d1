/*
 * Read repository for suppliers; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.Supplier;

public interface ISupplierReadRepository : IReadRepository<Domain.Entities.Supplier>
{
}
