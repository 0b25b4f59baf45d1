/*
 * Generic EF Core change staging for any BaseEntity type. Adds, removes and updates are only
 * recorded in the shared MeldeRoDbContext's change tracker, and nothing is written until the
 * context is saved, for example through UnitOfWork.SaveAsync.
 */
using Microsoft.EntityFrameworkCore;
using MeldeRo.Application.Repositories;
using MeldeRo.Domain.Entities.Common;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories
{
    public class WriteRepository<T> : IWriteRepository<T> where T : BaseEntity
    {
        private readonly MeldeRoDbContext _context;
        public WriteRepository (MeldeRoDbContext context) {
            _context = context;
        }

        public DbSet<T> Table => _context.Set<T>();
        public async Task AddAsync(T entity)
            => await Table.AddAsync(entity);

        public async Task AddRangeAsync(IEnumerable<T> entities)
            => await Table.AddRangeAsync(entities);

        public void Remove(T entity) => Table.Remove(entity);

        public void RemoveRange(IEnumerable<T> entities) => Table.RemoveRange(entities);

        /// <summary>
        /// Loads the row by Id first. Returns false when none exists; otherwise it marks the row
        /// Deleted, still unsaved, and returns true.
        /// </summary>
        public async Task<bool> RemoveAsync(int id)
        {
            var model = await Table.FirstOrDefaultAsync(e => e.Id == id);
            if (model == null) return false;

            Table.Remove(model);
            return true;
        }

        public void Update(T entity)
        {
            //If an entity with the same Id is already being tracked (in Added, Modified, or Unchanged state)
            var existingTracked = Table.Local.FirstOrDefault(e => e.Id == entity.Id);
            // A different tracked instance with the same Id would make Update throw, so that
            // instance is detached first; the same instance is left alone.
            if (existingTracked != null && existingTracked != entity)
            {
                //Detach the existing tracked entity to prevent the duplicate tracking error
                _context.Entry(existingTracked).State = EntityState.Detached;
            }

            Table.Update(entity);
        }
    }
}
