/*
 * Declares entity changes; only the add methods and removal by id are async, and no save method is
 * declared here.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Application.Repositories;

public interface IWriteRepository<T> : IRepository<T> where T : BaseEntity
{
    Task AddAsync(T entity);
    Task AddRangeAsync(IEnumerable<T> entities);
    Task<bool> RemoveAsync(int id);
    void Remove(T entity);
    void RemoveRange(IEnumerable<T> entities);
    void Update(T entity);
}
