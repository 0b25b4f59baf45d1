/*
 * Takes a whole list of flat ERP location rows to sync in one call.
 */
using MeldeRo.Application.DTOs.Erp;

namespace MeldeRo.Application.Abstractions.Services;

public interface ILocationService
{
    Task SyncLocationsAsync(List<ErpLocation> locations, CancellationToken cancellationToken = default);
}
