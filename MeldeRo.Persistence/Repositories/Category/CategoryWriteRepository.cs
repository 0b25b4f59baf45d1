using MeldeRo.Application.Repositories.Category;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Category
{
    /// <summary>
    /// Write repository for <see cref="Domain.Entities.Category"/> entities.
    /// </summary>
    public class CategoryWriteRepository : WriteRepository<Domain.Entities.Category>, ICategoryWriteRepository
    {
        public CategoryWriteRepository(MeldeRoDbContext context) : base(context) { }
    }
}
