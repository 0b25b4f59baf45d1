using MeldeRo.Application.DTOs.Category.CreateCategory.Request;

namespace MeldeRo.Application.DTOs.Category.UpdateCategory.Request
{
    /// <summary>
    /// Carries the key of the category to update and the same fields as a create.
    /// </summary>
    public class UpdateCategoryRequest : CreateCategoryRequest
    {
        public int Id { get; set; }
    }
}
