/*
 * Copies DordaVia tax rates into the local Tax table and offers lookups by local or remote id.
 * ImportAsync fetches the remote list and matches rows by DordaViaId. It updates the name and rate
 * of matching rows, adds the others, and saves after each record. Local taxes missing from the
 * remote list are kept. Every method logs exceptions and does not rethrow them; the lookups return
 * null instead.
 */
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.Tax;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Services;

/// <summary>
/// Service that imports tax rates from DordaVia and looks them up by local or remote id.
/// </summary>
public class TaxService : ITaxService
{
    private readonly ILogger<TaxService> _logger;
    private readonly IDordaViaClient _dordaViaClient;
    private readonly ITaxReadRepository _taxReadRepository;
    private readonly ITaxWriteRepository _taxWriteRepository;
    private readonly IUnitOfWork _unitOfWork;

    public TaxService(ILogger<TaxService> logger, IDordaViaClient dordaViaClient, ITaxReadRepository taxReadRepository, ITaxWriteRepository taxWriteRepository, IUnitOfWork unitOfWork)
    {
        _logger = logger;
        _dordaViaClient = dordaViaClient;
        _taxReadRepository = taxReadRepository;
        _taxWriteRepository = taxWriteRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task ImportAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogInformation("Vergi oranlari senkronizasyonu baslatildi");

            var response = await _dordaViaClient.ListTaxAsync(cancellationToken);

            // A failed or null reply returns before any local read, changing nothing.
            if (!response.Success || response.Data == null)
            {
                _logger.LogWarning("Vergi oranlari alinamadi veya bos dondu");
                return;
            }

            var existingTaxes = await _taxReadRepository.GetAll(false).ToListAsync(cancellationToken);
            // Taxes with DordaViaId 0 are treated as unlinked and never matched, so a remote tax
            // with id 0 is added again on every import; a duplicate non-zero id throws and aborts
            // the import.
            var taxMap = existingTaxes.Where(x => x.DordaViaId != 0).ToDictionary(x => x.DordaViaId, x => x);

            foreach (var tax in response.Data)
            {
                // Matching uses only the remote id, so a tax renamed or re-rated remotely is
                // updated in place and not added again.
                if (taxMap.TryGetValue(tax.Id, out var existing))
                {
                    existing.Name = tax.Name;
                    existing.Rate = tax.Rate;
                    _taxWriteRepository.Update(existing);
                    // Each record is saved on its own before the next one is handled.
                    await _unitOfWork.SaveAsync();
                }
                else
                {
                    var newTax = new Tax
                    {
                        DordaViaId = tax.Id,
                        Name = tax.Name,
                        Rate = tax.Rate
                    };
                    await _taxWriteRepository.AddAsync(newTax);
                    await _unitOfWork.SaveAsync();
                    // Adding the new row to the map makes a repeated id later in the same reply
                    // update this row instead of adding another one.
                    taxMap[tax.Id] = newTax;
                }
            }

            // The count is the number of remote records received, not how many rows changed.
            _logger.LogInformation("Vergi oranlari senkronizasyonu tamamlandi. Toplam: {Count}", response.Data.Count);
        }
        catch (Exception ex)
        {
            // Rows already saved before the exception are not rolled back by this method.
            _logger.LogError(ex, "Vergi oranlari senkronizasyonunda hata olustu");
        }
    }

    /// <summary>
    /// A repository exception is logged and turned into null.
    /// </summary>
    public async Task<Tax> GetById(int id, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _taxReadRepository.GetSingleAsync(x => x.Id == id);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Id degeri ile vergi oranini bulamadi.");
            return null;
        }
    }

    /// <summary>
    /// Looks up by remote id. An exception is logged and null is returned, as in GetById.
    /// </summary>
    public async Task<Tax> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _taxReadRepository.GetSingleAsync(x => x.DordaViaId == dordaViaId);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DordaVia degeri ile vergi oranini bulamadi.");
            return null;
        }
    }
}
