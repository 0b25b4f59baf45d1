/*
 * Generic EF Core read access for any BaseEntity type over the shared MeldeRoDbContext. Each query
 * method starts from the entity's DbSet, adds AsNoTracking when tracking is false, and then passes
 * the query to an optional include function. GetAll and GetWhere return deferred IQueryables,
 * while the two async lookups return the first match or null.
 */
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Repositories;
using MeldeRo.Domain.Entities.Common;
using MeldeRo.Persistence.Contexts;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace MeldeRo.Persistence.Repositories
{
    public class ReadRepository<T> : IReadRepository<T> where T : BaseEntity
    {
        private readonly MeldeRoDbContext _context;
        public ReadRepository(MeldeRoDbContext context)
        {
            _context = context;
        }

        public DbSet<T> Table => _context.Set<T>();
        private IQueryable<T> ApplyTracking(IQueryable<T> query, bool tracking)
        {
            return tracking ? query : query.AsNoTracking();
        }

        private IQueryable<T> ApplyIncludes(IQueryable<T> query, Func<IQueryable<T>, IQueryable<T>>? includeFunc)
        {
            // A null include function leaves the query unchanged; otherwise the caller can chain
            // Include calls or any other query operators.
            return includeFunc == null ? query : includeFunc(query);
        }

        public IQueryable<T> GetAll(bool tracking = true, Func<IQueryable<T>, IQueryable<T>>? includeFunc = null)
        {
            var query = ApplyTracking(Table.AsQueryable(), tracking);
            return ApplyIncludes(query, includeFunc);
        }

        public IQueryable<T> GetWhere(Expression<Func<T, bool>> predicate, bool tracking = true, Func<IQueryable<T>, IQueryable<T>>? includeFunc = null)
        {
            var query = ApplyTracking(Table.Where(predicate), tracking);
            return ApplyIncludes(query, includeFunc);
        }

        /// <summary>
        /// The predicate is applied by FirstOrDefaultAsync after the includes, so no match yields
        /// null rather than an exception.
        /// </summary>
        public async Task<T> GetSingleAsync(Expression<Func<T, bool>> predicate, bool tracking = true, Func<IQueryable<T>, IQueryable<T>>? includeFunc = null)
        {
            var query = ApplyTracking(Table.AsQueryable(), tracking);
            query = ApplyIncludes(query, includeFunc);

            return await query.FirstOrDefaultAsync(predicate);
        }

        public async Task<T> GetByIdAsync(int id, bool tracking = true, Func<IQueryable<T>, IQueryable<T>>? includeFunc = null)
        {
            var query = ApplyTracking(Table.AsQueryable(), tracking);
            query = ApplyIncludes(query, includeFunc);

            // Matches on BaseEntity.Id; an id with no row yields null.
            return await query.FirstOrDefaultAsync(data => data.Id == id);
        }
    }
}
