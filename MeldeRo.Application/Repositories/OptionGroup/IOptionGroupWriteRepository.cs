/*
 * Write repository for option groups; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.OptionGroup;

public interface IOptionGroupWriteRepository : IWriteRepository<Domain.Entities.OptionGroup>
{
}
