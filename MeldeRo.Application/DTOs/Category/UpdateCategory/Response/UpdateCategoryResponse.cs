/*
 * Defines a class with no members, so an instance carries nothing.
 */
namespace MeldeRo.Application.DTOs.Category.UpdateCategory.Response
{
    public class UpdateCategoryResponse
    {
    }
}
