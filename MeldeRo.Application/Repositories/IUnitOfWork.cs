/*
 * Pairs a save that returns an int with begin, commit and rollback transaction calls.
 */
namespace MeldeRo.Application.Repositories;

public interface IUnitOfWork
{
    Task<int> SaveAsync();
    Task BeginTransactionAsync();
    Task CommitAsync();
    Task RollbackAsync();
}
