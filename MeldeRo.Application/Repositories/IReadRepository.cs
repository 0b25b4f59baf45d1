/*
 * Declares EF Core query methods; tracking defaults to on and includeFunc optionally reshapes each
 * query.
 */
using Microsoft.EntityFrameworkCore;
using MeldeRo.Domain.Entities.Common;
using System.Linq.Expressions;

namespace MeldeRo.Application.Repositories;

public interface IReadRepository<T> : IRepository<T> where T : BaseEntity
{
    IQueryable<T> GetAll(bool tracking = true, Func<IQueryable<T>, IQueryable<T>>? includeFunc = null);
    IQueryable<T> GetWhere(Expression<Func<T, bool>> predicate, bool tracking = true, Func<IQueryable<T>, IQueryable<T>>? includeFunc = null);
    Task<T> GetSingleAsync(Expression<Func<T, bool>> predicate, bool tracking = true, Func<IQueryable<T>, IQueryable<T>>? includeFunc = null);
    /// <summary>
    /// Returns T?, so a missing id can yield null, while GetSingleAsync is typed non-null.
    /// </summary>
    Task<T?> GetByIdAsync(int id, bool tracking = true, Func<IQueryable<T>, IQueryable<T>>? includeFunc = null);
}
