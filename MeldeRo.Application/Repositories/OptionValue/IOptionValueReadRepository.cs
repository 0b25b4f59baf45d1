/*
 * Read repository for option values; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.OptionValue;

public interface IOptionValueReadRepository : IReadRepository<Domain.Entities.OptionValue>
{
}
