/*
 * Defines a class with no members; an instance holds no data.
 */
namespace MeldeRo.Application.DTOs.Category.RemoveCategory.Response
{
    public class RemoveCategoryResponse
    {
    }
}
