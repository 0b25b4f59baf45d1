/*
 * Write repository for currency types; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.CurrencyType;

public interface ICurrencyTypeWriteRepository : IWriteRepository<Domain.Entities.CurrencyType>
{
}
