/*
 * Read repository for currency types; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.CurrencyType;

public interface ICurrencyTypeReadRepository : IReadRepository<Domain.Entities.CurrencyType>
{
}
