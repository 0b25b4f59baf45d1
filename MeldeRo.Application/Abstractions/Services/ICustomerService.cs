/*
 * Takes a customer id and an ERP code to update that customer's sync status.
 */
namespace MeldeRo.Application.Abstractions.Services;

public interface ICustomerService
{
    Task UpdateSyncStatusAsync(int customerId, string erpCode, CancellationToken cancellationToken = default);
}
