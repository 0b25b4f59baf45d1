using Microsoft.EntityFrameworkCore.Storage;
using MeldeRo.Application.Repositories;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories
{
    /// <summary>
    /// Unit of work implementation that manages transactions across multiple repositories.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        /// <summary>
        /// Holds at most one open transaction; it is cleared after commit or rollback, so a new one
        /// can be started.
        /// </summary>
        private readonly MeldeRoDbContext _context;
        private IDbContextTransaction? _transaction;
        public UnitOfWork(MeldeRoDbContext context) { _context = context; }


        /// <summary>
        /// Saves all pending changes to the database.
        /// </summary>
        /// <returns>The number of state entries written to the database.</returns>
        public async Task<int> SaveAsync() => await _context.SaveChangesAsync();

        /// <summary>
        /// Begins a new database transaction.
        /// </summary>
        /// <remarks>If a transaction is already in progress, this method has no effect.</remarks>
        public async Task BeginTransactionAsync()
        {
            // Calling begin twice reuses the first transaction, so nested calls join the outer one
            // and the first commit or rollback ends both.
            if (_transaction == null)
                _transaction = await _context.Database.BeginTransactionAsync();
        }

        /// <summary>
        /// Commits the current transaction, saving all changes to the database.
        /// </summary>
        /// <remarks>If no transaction is in progress, this method does nothing.</remarks>
        public async Task CommitAsync()
        {
            if (_transaction != null)
            {
                // If the commit throws, the transaction is not disposed and the field stays set,
                // so the caller can still call RollbackAsync.
                await _transaction.CommitAsync();
                await _transaction.DisposeAsync();
                _transaction = null;
            }
        }


        /// <summary>
        /// Rolls back the current transaction if one is active, discarding all changes made within the transaction
        /// scope.
        /// </summary>
        /// <remarks>If no transaction is active, this method does nothing. After rollback, the
        /// transaction is disposed and cannot be used further.</remarks>
        /// <returns>A task that represents the asynchronous rollback operation.</returns>
        public async Task RollbackAsync()
        {
            // Rollback only undoes database work; entities the context already tracks keep their
            // changed values in memory.
            if (_transaction != null)
            {
                await _transaction.RollbackAsync();
                await _transaction.DisposeAsync();
                _transaction = null;
            }
        }
    }
}
