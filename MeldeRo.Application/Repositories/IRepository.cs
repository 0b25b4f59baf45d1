/*
 * Exposes the entity's EF Core DbSet as the shared base for the read and write repositories.
 */
using Microsoft.EntityFrameworkCore;
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Application.Repositories;

public interface IRepository<T> where T : BaseEntity
{
    DbSet<T> Table { get; }
}
