namespace MeldeRo.Application.DTOs.Category.ReadCategory.Request
{
    /// <summary>
    /// Carries no key, so a read with it cannot pick one record over another.
    /// </summary>
    public class ReadCategoryRequest
    {
    }
}
