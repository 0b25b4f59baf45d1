/*
 * Read repository for option groups; declares nothing beyond IReadRepository.
 */
namespace MeldeRo.Application.Repositories.OptionGroup;

public interface IOptionGroupReadRepository : IReadRepository<Domain.Entities.OptionGroup>
{
}
