/*
 * Write repository for suppliers; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.Supplier;

public interface ISupplierWriteRepository : IWriteRepository<Domain.Entities.Supplier>
{
}
