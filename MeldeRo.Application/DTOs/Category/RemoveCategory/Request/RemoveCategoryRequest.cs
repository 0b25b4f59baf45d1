/*
 * Declares an empty class with no members, so it carries no data.
 */
namespace MeldeRo.Application.DTOs.Category.RemoveCategory.Request
{
    public class RemoveCategoryRequest
    {
    }
}
