using MeldeRo.Application.Repositories.Category;
using MeldeRo.Persistence.Contexts;

namespace MeldeRo.Persistence.Repositories.Category
{
    /// <summary>
    /// Read repository for <see cref="Domain.Entities.Category"/> entities.
    /// </summary>
    public class CategoryReadRepository : ReadRepository<Domain.Entities.Category>, ICategoryReadRepository
    {
        public CategoryReadRepository(MeldeRoDbContext context) : base(context) { }
    }
}
