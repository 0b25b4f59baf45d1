using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Repositories.OptionValue;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services
{
    /// <summary>
    /// Finds option values either by the local Id or by DordaViaId, the id the outside system uses
    /// for the same value.
    /// </summary>
    public class OptionValueService(ILogger<OptionValueService> logger, IOptionValueReadRepository optionValueReadRepository) : IOptionValueService
    {
        private readonly ILogger<OptionValueService> _logger = logger;
        private readonly IOptionValueReadRepository _optionValueReadRepository = optionValueReadRepository;

        public async Task<OptionValue> GetById(int id, CancellationToken cancellationToken = default)
        {
            try
            {
                // Any exception here is logged and swallowed, so callers get null instead of an
                // error and must check for it.
                return await _optionValueReadRepository.GetSingleAsync(x => x.Id == id);
            }
            catch (Exception ex)
            {
                _logger.LogError(exception: ex, message: "Id degeri ile secenek degeri bulunamadi." );
                return null;
            }
        }

        public async Task<OptionValue> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
        {
            try
            {
                // Matches on DordaViaId, not Id; both are ints, so passing the wrong one still
                // compiles and silently looks up a different row.
                return await _optionValueReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
            }
            catch (Exception ex)
            {
                _logger.LogError(exception: ex, message: "DordaVia degeri ile secenek degeri bulunamadi." );
                return null;
            }
        }
    }
}
