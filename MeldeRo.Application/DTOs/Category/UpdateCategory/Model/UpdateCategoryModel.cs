/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.Category.UpdateCategory.Model
{
    public class UpdateCategoryModel
    {
    }
}
