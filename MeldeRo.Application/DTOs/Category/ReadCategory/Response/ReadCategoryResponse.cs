/*
 * Empty response type: a read returns no category fields through it.
 */
namespace MeldeRo.Application.DTOs.Category.ReadCategory.Response
{
    public class ReadCategoryResponse
    {
    }
}
