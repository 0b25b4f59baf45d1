/*
 * Write repository for option values; declares nothing beyond IWriteRepository.
 */
namespace MeldeRo.Application.Repositories.OptionValue;

public interface IOptionValueWriteRepository : IWriteRepository<Domain.Entities.OptionValue>
{
}
